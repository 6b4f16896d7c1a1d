/*
 * Drives the game's story chapters and its random economic events. EventCollection holds a fixed
 * list of EventBinding templates, each a message plus an EconomicEvent whose months and price
 * change serve as upper bounds; Bind turns one into a randomized event on the active world's
 * economics. The base Story subscribes nothing itself: each chapter's Start sets a manor, hooks
 * its month and year handlers to World.ActiveWorld, and sets the yearly tax. The base month
 * handler checks reputation, may raise a raid and may fire a random economic event, while the base
 * year handler charges the tax or applies Failure. Chapters move on from their year handler
 * through NextChapter.
 */
using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using Elements;
using System.Reflection;

namespace Elements
{
	/// <summary>
	/// Encapsulates an economic event.
	/// </summary>
	public class EventBinding
	{
		private string			message;
		private EconomicEvent	economicEvent;
		
		public EventBinding(string message, EconomicEvent economicEvent)
		{
			// Both arguments are required; a null in either throws.
			if(economicEvent == null || message == null)
			{
				throw new Exception("Arguments cannot be null");
			}

			this.message	= message;
			this.economicEvent = economicEvent;
		}

		/// <summary>
		/// Activates the economic event.
		/// </summary>
		public void Bind()
		{
			Economics economics = World.ActiveWorld.Economics;
			// Months and price change are drawn between 1 and the template's values, and a new
			// EconomicEvent is registered, so the stored template stays reusable for later calls.
			int		  monthsLeft = World.ActiveWorld.GenerateValue(1,economicEvent.MonthsLeft);
			int		  priceChange = World.ActiveWorld.GenerateValue(1,economicEvent.PriceChange.Coins);
			World.ActiveWorld.StoryMessage(message);
			// The random change is passed as the third FromCoins argument, with the first two set
			// to zero.
			economics.AddEvent(new EconomicEvent(economicEvent.GoodsName, Wealth.FromCoins(0,0,priceChange), monthsLeft));
		}
	}

	/// <summary>
	/// Serves as a provider for a random events collection.
	/// </summary>
	public class EventCollection
	{
		/// <summary>
		/// The constructor is private; only the static members are used.
		/// </summary>
		private EventCollection() {}

		private static ArrayList CreateEvents()
		{
			ArrayList Events = new ArrayList();
			string	  message;
			EconomicEvent	economicEvent;
			message	= "Sir, the construction of new cathedral led to shortage of stone, causing prices to rise. Don't miss this opportunity.";
			economicEvent =	new EconomicEvent("Stone",Wealth.FromCoins(0,15,0),4);
			Events.Add(new EventBinding(message,economicEvent));

			message = "The messenger arrived a couple days ago. According to him, vikings have disembarked at the eastern coast not a long time ago. Because of the attack prices on weapons are likely to go up soon.";
			economicEvent	= new EconomicEvent("Swords",Wealth.FromCoins(1,3,0),3);
			Events.Add(new EventBinding(message,economicEvent));

			message = "Sir, the King is going to held tournament in a few months,so the wine can become more expensive during that time.";
			economicEvent	= new EconomicEvent("Wine",Wealth.FromCoins(0,10,0),3);
			Events.Add(new EventBinding(message,economicEvent));

			return Events;
		}

		/// <summary>
		/// Returns an event from the collection.
		/// </summary>
		/// <returns>An EventBinding obtained from a collection.</returns>
		public static EventBinding GetEvent()
		{
			// Indexes 0 to Count-1 are the valid positions; with the three entries built here,
			// that is 0 to 2.
			int eventIndex = World.ActiveWorld.GenerateValue(0,economicEvents.Count-1);
			return economicEvents[eventIndex] as EventBinding;
		}

		/// <summary>
		/// Built once by the static initializer, before the first GetEvent call.
		/// </summary>
		private static ArrayList economicEvents = CreateEvents();
	}

	/// <summary>
	/// Provides a basic abstraction for classes encapsulating a story.
	/// </summary>
	public abstract class Story
	{
		/// <summary>
		/// Yearly amount charged by OnYearChanged; each chapter's Start sets it.
		/// </summary>
		protected Wealth tax;

		/// <summary>
		/// The default constructor. Initialization takes place in the Start method.
		/// </summary>
		public Story()
		{
		}

		/// <summary>
		/// Initiates a story.
		/// </summary>
		/// <param name="firstTime">True when the story is started for the first time.</param>
		public virtual void Start(bool firstTime)
		{
			
		}

		/// <summary>
		/// The default MonthChanged handler. This has all functionality, that must be implemented in next chapters.
		/// </summary>
		protected virtual void OnMonthChanged(object sender, EventArgs args)
		{
			// The two reputation checks run independently; a reputation of -100 or less ends the
			// game as a loss.
			if(World.ActiveWorld.Player.SecularReputation <= -100)
			{
				World.ActiveWorld.ForceMessage("Due to your extensive disrespect for secular society, your were deprived of your noble rights.");
				World.ActiveWorld.EndGame(false);
			}

			if(World.ActiveWorld.Player.ClericalReputation <= -100)
			{
				World.ActiveWorld.ForceMessage("Due to your extensive disrespect for church, you were excommunicated.");
				World.ActiveWorld.EndGame(false);
			}


			// A raid needs a year after the first, any month but January, and a manor allowing
			// more than 2 knights; then each month has a 12% chance.
			if(World.ActiveWorld.Date.Year > 1 && World.ActiveWorld.Date.Month != Month.January
				&& World.ActiveWorld.ActiveManor.MaxKnights>2)
			{
				if(World.ActiveWorld.GenerateEvent(0.12f))
				{
					// The attacker count runs from 2 up to MaxKnights-1; for example, MaxKnights 5
					// gives 2 to 4.
					int knights = World.ActiveWorld.GenerateValue(2,World.ActiveWorld.ActiveManor.MaxKnights-1);
					if(knights>1)
					{
						bool battleResult = false;
						World.ActiveWorld.ForceMessage("You have been attacked by " + knights + " hostile knights.");
						// Message transmission is paused for the dialog sequence and resumed after
						// it, whatever the outcome.
						World.ActiveWorld.PauseMessageTransmit();
						if(World.ActiveWorld.ActiveManor.EquippedKnightCount>0)
						{
							// Option 0 is Yes; declining, or having no equipped knights, leaves
							// battleResult false and counts as a lost defence.
							if(World.ActiveWorld.Message("Are you going to defend yourself?","Yes","No") == 0)
							{
								if(World.ActiveWorld.Battle(knights))
								{
									battleResult = true;
									World.ActiveWorld.Message("You have won the battle.");
								}
								else
								{
									World.ActiveWorld.Message("You have lost the battle");
								}
							}
						}
						else
							World.ActiveWorld.Message("You don't have knights equipped for battle.");
						if(!battleResult)
						{
							// A lost or skipped defence takes a random amount up to half the
							// treasury's coins; for example, 40 coins allows 0 to 20.
							Wealth lost = Wealth.FromCoins(0,0,World.ActiveWorld.GenerateValue(0,World.ActiveWorld.ActiveManor.Treasury.Coins/2));
							if(lost > Wealth.Empty)
							{
								World.ActiveWorld.ActiveManor.Treasury.SubstractWealth(lost);
								World.ActiveWorld.Message("Raiders have taken " + lost + " from your treasury.");
							}
							foreach(Goods goods in World.ActiveWorld.ActiveManor.Warehouse.Goods.Values)
							{
								// Each goods type loses up to half its count; losses of 0 or 1
								// units are not applied.
								int lostCount = World.ActiveWorld.GenerateValue(0,goods.Count/2);
								if(lostCount>1)
								{
									goods.Count -= lostCount;
									World.ActiveWorld.Message(lostCount + " units of " + goods + " were lost.");
								}
							}
						}
						World.ActiveWorld.ResumeMessageTransmit();
					}
				}
			}

			// Independent of any raid, each month has a 5% chance to fire one random economic
			// event.
			if(World.ActiveWorld.GenerateEvent(0.05f))
			{
				EventCollection.GetEvent().Bind();
			}
		}

		/// <summary>
		/// The default YearChanged handler. Takes the tax from the treasury, or calls
		/// the Failure method if the treasury cannot cover it.
		/// </summary>
		protected virtual void OnYearChanged(object sender, EventArgs args)
		{
			// The tax is paid in full or not at all; a treasury below it triggers Failure and
			// leaves the treasury untouched.
			if(World.ActiveWorld.ActiveManor.Treasury < tax)
			{
				Failure();
			}
			else
				World.ActiveWorld.ActiveManor.Treasury.SubstractWealth(tax);
		}

		/// <summary>
		/// Applies a penalty to player, because he couldn't pay the yearly tax.
		/// </summary>
		protected void Failure()
		{
			// The penalty escalates with the order's relation: Trust and Favour bring OrdersWrath,
			// Suspicion ends the game, and other relations get nothing.
			switch(World.ActiveWorld.Player.OrderRelation)
			{
				case OrderRelation.Trust:
					World.ActiveWorld.StoryMessage("Sir, your inability to provide us with with few golden coins necessary for our existance"+
						" caused doubts about your assignment to arise. Please, make sure this won't happen again.");
					World.ActiveWorld.Player.OrdersWrath();
					break;
				case OrderRelation.Favour:
					World.ActiveWorld.StoryMessage("Sir, you must know, that order's bare existance depends mostly on your management of our land. "+
						"Still, your actions can hardly be seen as directed towards fullfilling this goal."+
						"Make sure that we wouldn't have to doubt you forth.");
					World.ActiveWorld.Player.OrdersWrath();
					break;
				case OrderRelation.Suspicion:
					World.ActiveWorld.StoryMessage("This will not be tolerated anymore. Your actions cannot be viewed other way than deliberately" +
						" opposing our order. You'll"+
						" be brought to our headquarters and dealt with strictly.");
					World.ActiveWorld.EndGame(false);
					break;
			}
		}

		public void Save(BinaryWriter writer)
		{

		}

		public void Load(BinaryReader reader)
		{
			
		}
	}
	/// <summary>
	/// Represents first story chapter.
	/// </summary>
	public class ProvidenceStory:Story
	{
		/// <summary>
		/// Each call adds another subscription to the world's month and year events, so Start runs
		/// once per chapter instance.
		/// </summary>
		public override void Start(bool firstTime)
		{
			base.Start(firstTime);
			World.ActiveWorld.SetManor(new Manor("",LandType.None,50,0));
			World.ActiveWorld.MonthChanged += new EventHandler(OnMonthChanged);
			World.ActiveWorld.YearChanged += new EventHandler(OnYearChanged);
			

			if(firstTime)
			{
				World.ActiveWorld.StoryMessage("Sir Knight, as you may already know, our order has almost lost the favour of our good King Louis IX. "+
						"However, it looks like the fortune didn't completely abandon us, because Duke N have offered a manor of his for us to manage and use its output to cover our needs. "+
						"Being a matter of utmost importance for us at this hour, the best of us must be choosen to convey this duty. Reading this leater, you must have already realized, that "+
						"no one other than you was selected for this glorifying role. Your faith, bravery and wisdom were already proven during battles of the last Crusade.\n"+
						"The land you will have at your disposal is very fruitful, and, therefore, you shouldn't have much trouble providing us with mere"+
						" 10 golden coins at the beginning of each year. Will there be any changes, concerning your assignment,"+
						" you will be immediately informed with another letter with our mark.\nMay Providence guide you.");
			}
			// The tax is set whether or not firstTime is true, so a resumed chapter still charges
			// it.
			tax = Wealth.FromCoins(10,0,0);
		}

		/// <summary>
		/// These declarations hide the base handlers rather than override them; the subscriptions
		/// in Start bind to them, and each calls the base logic first.
		/// </summary>
		protected void OnMonthChanged(object sender, EventArgs args)
		{
			base.OnMonthChanged(sender,args);
		}

		protected void OnYearChanged(object sender, EventArgs args)
		{
			base.OnYearChanged(sender,args);
			// Checked after the tax is charged; in year 10 the player gains 100 score and the next
			// chapter starts.
			if(World.ActiveWorld.Date.Year == 10)		// 10 years have passed
			{
				World.ActiveWorld.Player.AddScore(100);
				World.ActiveWorld.NextChapter(new HeredityStory());
			}
		}

	}
	
	/// <summary>
	/// Represents second story chapter.
	/// </summary>

	public class HeredityStory: Story
	{
		public override void Start(bool firstTime)
		{
			base.Start(firstTime);
			// Same setup as the first chapter with a different manor; month changes go straight to
			// the base handler, since no hiding method is declared here.
			World.ActiveWorld.SetManor(new Manor("",LandType.Woods,50,5));
			World.ActiveWorld.MonthChanged += new EventHandler(OnMonthChanged);
			World.ActiveWorld.YearChanged += new EventHandler(OnYearChanged);

			if(firstTime)
			{
				World.ActiveWorld.StoryMessage("Dear Sir, I have very unpleasing news for you. Our patron, good Duke N, have left this world,"+
					" and his successor doesn't doesn't acknowledge our previous deal and claims his land back.\n However, seems like there is still hope for us. "+
					"One of our knights have recently recieved a heredity, and prove himself true to our ways by offering it for you to manage with your exceptional skills.\n"+
					"Also, I must inform you that there are several other lords claiming their rights on aforementioned land. You should be ready for their."+
					" attacks.It's still not clear for how long can we use this land. Therefore, we need to allocate more resources before something happens. "+
					"You'll have to strain your serfs more and provide us with at least 20 golden coins a year.");
			}
			// Set after the optional letter, on every start.
			tax = Wealth.FromCoins(20,0,0);
		}

		protected void OnYearChanged(object sender, EventArgs args)
		{
			base.OnYearChanged(sender,args);
			// Year 10 again ends the chapter, this time with 200 score, and moves on to
			// PlagueStory.
			if(World.ActiveWorld.Date.Year == 10)
			{
				World.ActiveWorld.Player.AddScore(200);
				World.ActiveWorld.NextChapter(new PlagueStory());
			}
		}
	}
}
