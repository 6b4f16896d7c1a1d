/*
 * Tracks a manor's field: how many land units it has, how many are leased, and at most one spring
 * and one autumn crop. Planting sets a crop's count from its per-land yield times the leased land.
 * CheckWeather then shrinks the planted counts according to the active world's weather, and
 * harvesting returns the same crop object and clears its slot. Messages go to the world only when
 * the manor is focused. Save and Load write and read the two land counts, then each crop as its
 * name or the marker Empty, followed by the crop's own data.
 */
using System;
using System.IO;
using System.Reflection;

namespace Elements
{
	public class Field
	{
		#region Attributes

		private Crop springCrop;
		private Crop autumnCrop;
		private int lands;
		private int landsOccupied;
		private Manor manor;

		#endregion

		public Field(Manor manor, int landCount)
		{
			if(manor == null)
			{
				throw new Exception("Argument cannot be null");
			}
			this.manor = manor;
			this.lands = landCount;
			this.landsOccupied = 0;
		}

		public Manor Manor
		{
			get
			{
				return this.manor;
			}
		}

		#region Plant and harvest

		public void SpringPlant(Crop crop)
		{
			// Plant runs first, so a null crop throws before the slot is overwritten.
			Plant(crop);
			this.springCrop = crop;
		}

		public void AutumnPlant(Crop crop)
		{
			Plant(crop);
			this.autumnCrop = crop;
		}

		private void Plant(Crop source)
		{
			if(source == null)
			{
				throw new ArgumentException("Cannot plant null");
			}
			// Yield scales with leased land only: a Harvest of 3 on 10 occupied lands gives a
			// count of 30, and with no leased land the count is 0.
			source.Count = source.Harvest * this.landsOccupied;
			if(this.manor.Focused)
			{
				World.ActiveWorld.Message(source.Count + " units of " + source + " were planted.");
			}
		}

		public Crop SpringHarvest()
		{
			Crop crop = Harvest(springCrop);
			springCrop = null;
			return crop;
		}

		public Crop AutumnHarvest()
		{
			Crop crop = Harvest(autumnCrop);
			autumnCrop = null;
			return crop;
		}

		/// <summary>
		/// Throws when the slot is empty, so harvesting the same season twice in a row fails on the
		/// second call.
		/// </summary>
		private Crop Harvest(Crop source)
		{
			if(source == null)
			{
				throw new Exception("Nothing was planted.");
			}

			return source;
		}

		#endregion

		public void LeaseLands(int count)
		{
			if(this.landsOccupied + count > this.lands)
			{
				throw new ArgumentException("There isn't enough land to lease.");
			}
			landsOccupied += count;
		}

		public void RecallLands(int count)
		{
			if(this.landsOccupied - count < 0)
			{
				throw new ArgumentException("There isn't enough land to recall.");
			}
			landsOccupied -= count;
		}

		#region Input/Output

		public void Save(BinaryWriter writer)
		{
			writer.Write(this.lands);
			writer.Write(this.landsOccupied);
			if(springCrop != null)
			{
				writer.Write(springCrop.ToString());
				springCrop.Save(writer);
			}
			else
			{
				writer.Write("Empty");
			}
			if(autumnCrop != null)
			{
				writer.Write(autumnCrop.ToString());
				autumnCrop.Save(writer);
			}
			else
			{
				writer.Write("Empty");
			}
		}

		public void Load(BinaryReader reader)
		{
			this.lands = reader.ReadInt32();
			this.landsOccupied = reader.ReadInt32();
			string name = reader.ReadString();
			if(name != "Empty")
			{
				// The stored name is resolved as a type under the Elements namespace in this
				// assembly, and that crop then reads its own data from the stream.
				this.springCrop = (Crop)(Assembly.GetExecutingAssembly().CreateInstance("Elements." + name));
				this.springCrop.Load(reader);
			}
			name = reader.ReadString();
			if(name != "Empty")
			{
				this.autumnCrop = (Crop)(Assembly.GetExecutingAssembly().CreateInstance("Elements." + name));
				this.autumnCrop.Load(reader);
			}
		}

		#endregion

		#region Properties

		public int TotalLands
		{
			get
			{
				return lands;
			}
		}

		public int OccupiedLands
		{
			get
			{
				return landsOccupied;
			}
		}

		public int FreeLands
		{
			get
			{
				return lands - landsOccupied;
			}
		}

		public Crop AutumnCrop
		{
			get
			{
				if (autumnCrop != null) 
				{
					return autumnCrop;
				}
				return null;
			}
		}

		public Crop SpringCrop
		{
			get
			{
				if (springCrop != null)
				{
					return springCrop;
				}
				return null;
			}
		}

		#endregion

		public void CheckWeather()
		{
			if(springCrop != null)
			{
				WeatherDamage(springCrop);
			}
			if(autumnCrop != null)
			{
				WeatherDamage(autumnCrop);
			}
		}

		private void WeatherDamage(Crop crop)
		{
			Weather weather = World.ActiveWorld.Weather;
			switch (weather.State)
			{
				case WeatherState.Storming:
					if(manor.Focused)
					{
						World.ActiveWorld.Message("Storm has partially destroyed the harvest of " + crop + ".");
					}
					// Integer arithmetic: a count of 100 drops to 50 in a storm, or to 66 under
					// snow.
					crop.Count = crop.Count / 2;
					break;
				case WeatherState.Snowing:
					if(manor.Focused)
					{
						World.ActiveWorld.Message("Heavy snow has partially destroyed the harvest of " + crop + ".");
					}
					crop.Count = crop.Count * 2 / 3;
					break;
			}
			// Temperature losses come after any storm or snow cut. Cold costs 2% per degree below
			// LowestTemperature, so 5 degrees below turns 100 into 90. Heat costs 1% per degree
			// above HighestTemperature, so 10 degrees above turns 100 into 90.
			if(weather.Temperature < crop.LowestTemperature)
			{
				if(manor.Focused)
				{
					World.ActiveWorld.Message("Part of " + crop + " harvest was lost due to cold weather."); 
				}
				crop.Count = (int)(crop.Count * (1f - (crop.LowestTemperature - World.ActiveWorld.Weather.Temperature) * 0.02f));
			}
			else if(World.ActiveWorld.Weather.Temperature > crop.HighestTemperature)
			{
				if(manor.Focused)
				{
					World.ActiveWorld.Message("Part of " + crop + " harvest was lost due to hot weather.");
				}
				crop.Count = (int)(crop.Count * (1f - (World.ActiveWorld.Weather.Temperature - crop.HighestTemperature) * 0.01f));
			}
		}
	}
}
