/*
 * Building is the common base for manor buildings. The constructor ties each instance to a manor,
 * which must not be null. Subclasses use the protected workedAt flag to allow one use per period.
 * By default a building has no land requirement, needs no wood or stone, and its Work returns
 * null.
 */
using System;
using System.IO;

namespace Elements
{
	public abstract class Building
	{
		protected Manor manor;
		protected bool workedAt;

		public Building(Manor manor)
		{
			if(manor == null)
			{
				throw new ArgumentException("Argument cannot be null");
			}
			this.manor = manor;
			// Subscribing here makes every building clear workedAt at each year change. Subclasses
			// that subscribe to MonthChanged as well are reset more often.
			World.ActiveWorld.YearChanged +=new EventHandler(OnYearChanged);
		}

		private void OnYearChanged(object sender, EventArgs args)
		{
			this.workedAt = false;
		}

		public virtual LandType Requirement
		{
			get
			{
				return LandType.None;
			}
		}

		public virtual int RequiredWood
		{
			get
			{
				return 0;
			}
		}

		public virtual int RequiredStone
		{
			get
			{
				return 0;
			}
		}


		public override string ToString()
		{
			return GetType().Name;
		}

		public virtual Goods Work()
		{
			return null;
		}

		//methods for loading and saving data
		//saving method
		public void Save(BinaryWriter writer)
		{
			//save workedAt to the file
			writer.Write(workedAt);
		}
		//loading method
		public void Load(BinaryReader reader)
		{
			//load workedAt from the file
			workedAt = reader.ReadBoolean();
		}

	}
}
