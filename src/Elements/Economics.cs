/*
 * Keeps a price table of Wealth values keyed by goods name, plus a list of timed price changes.
 * AddEvent applies a change to the price at once, and on each MonthChanged every event counts
 * down; expired events take their change back and are dropped. Save and Load write and read the
 * table and then the events in a fixed binary order.
 */
using System;
using System.Collections;
using System.IO;
using Elements;


namespace Elements
{
	public class EconomicEvent
	{
		private string goodsName;
		private Wealth priceChange;
		private int monthsLeft;
		
		public EconomicEvent(string goodsName, Wealth priceChange, int monthsLeft)
		{
			this.goodsName = goodsName;
			this.priceChange = priceChange;
			this.monthsLeft = monthsLeft;
		}
		
		/// <summary>
		/// Counts down one month; Economics removes the event once the count reaches zero or less.
		/// </summary>
		public void Advance()
		{
			monthsLeft -= 1;
		}
		
		public void Save(BinaryWriter writer)
		{
			writer.Write(goodsName);
			writer.Write(monthsLeft);
			priceChange.Save(writer);
		}

		/// <summary>
		/// Reads the fields in the order Save wrote them and loads into the existing priceChange,
		/// so that object must already exist.
		/// </summary>
		public void Load(BinaryReader reader)
		{
			goodsName = reader.ReadString();
			monthsLeft = reader.ReadInt32();
			priceChange.Load(reader);
		}

		public string GoodsName
		{
			get { return goodsName; }
		}

		public Wealth PriceChange
		{
			get { return priceChange; }
		}

		public int MonthsLeft
		{
			get { return monthsLeft; }
		}
	}
	
	public class Economics
	{
		private ArrayList economicEvents;
		private Hashtable prices;

		/*
		 * Set up event responses, initialize data structures
		 */
		public Economics()
		{
			economicEvents = new ArrayList();
			prices = new Hashtable();
			// Requires World.ActiveWorld to be set before construction, since the month hook is
			// attached here.
			World.ActiveWorld.MonthChanged += new EventHandler(OnMonthChanged);
		}
		
		public void AddEvent(EconomicEvent economicEvent)
		{
			// An event for a good with no entry in the price table is rejected before anything is
			// stored.
			if (!prices.ContainsKey(economicEvent.GoodsName))
			{
				throw new Exception("There is no price for " + economicEvent.GoodsName);
			}
			economicEvents.Add(economicEvent);
			(prices[economicEvent.GoodsName] as Wealth).AddWealth(economicEvent.PriceChange);
			World.ActiveWorld.Message("Price of " + economicEvent.GoodsName + " has risen by " + economicEvent.PriceChange);
		}
		
		public void OnMonthChanged(object sender, EventArgs args)
		{
			// Expired events are collected first because removing items from an ArrayList inside
			// its own foreach throws.
			ArrayList removeList = new ArrayList();
			foreach(EconomicEvent economicEvent in economicEvents)
			{
				economicEvent.Advance();
				if (economicEvent.MonthsLeft <= 0)
				{
					removeList.Add(economicEvent);
				}
			}
			
			// Message sending is paused around the batch of price-drop messages and resumed
			// afterwards.
			World.ActiveWorld.PauseMessageTransmit();
			foreach(EconomicEvent removeEvent in removeList)
			{
				(prices[removeEvent.GoodsName] as Wealth).SubstractWealth(removeEvent.PriceChange);
				economicEvents.Remove(removeEvent);
				World.ActiveWorld.Message("Price of " + removeEvent.GoodsName + " has dropped by " + removeEvent.PriceChange);
			}
			World.ActiveWorld.ResumeMessageTransmit();
		}
		
		public Wealth this[string item]
		{
			get { return (Wealth)prices[item]; }
			set { prices[item] = value; }
		}

		public Wealth this[Object item]
		{
			// Keys by ToString(), so an enum value reaches the entry stored under its name.
			get { return this[item.ToString()]; }
			set { this[item.ToString()] = value; }
		}

		public void Save(BinaryWriter writer)
		{
			writer.Write(prices.Keys.Count);
			foreach(string itemName in prices.Keys)
			{
				writer.Write(itemName);
				(prices[itemName] as Wealth).Save(writer);
			}
			
			writer.Write(economicEvents.Count);
			foreach(EconomicEvent economicEvent in economicEvents)
			{
				economicEvent.Save(writer);
			}
		}

		public void Load(BinaryReader reader)
		{
			// Clears both collections before reading; loaded events do not reapply their price
			// changes, so prices are kept exactly as they were saved.
			prices.Clear();
			int number = reader.ReadInt32();
			for (int i = 0; i < number; i++)
			{
				string itemName = reader.ReadString();
				Wealth price = new Wealth();
				price.Load(reader);
				prices[itemName] = price;
			}

			economicEvents.Clear();
			number = reader.ReadInt32();
			for (int i = 0; i < number; i++)
			{
				EconomicEvent economicEvent = new EconomicEvent("", new Wealth(), 0);
				economicEvent.Load(reader);
				economicEvents.Add(economicEvent);
			}
		}
	}
}
