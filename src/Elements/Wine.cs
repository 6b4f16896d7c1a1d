/*
 * Declares the simple goods types, each a Goods subclass with nothing of its own beyond two
 * constructors: one without arguments and one that sets Count to the given quantity.
 */
namespace Elements
{
	public class Wine : Goods
	{
		/// <summary>
		/// Leaves Count as Goods initialises it; the other constructor sets it directly.
		/// </summary>
		public Wine()
		{
		}

		public Wine (int count)
		{
			Count = count;
		}
	}

	public class Wood : Goods
	{
		public Wood()
		{
		}

		public Wood (int count)
		{
			Count = count;
		}
	}

	public class Stone : Goods
	{
		public Stone()
		{
		}

		public Stone (int count)
		{
			Count = count;
		}
	}

	public class Ore : Goods
	{
		public Ore()
		{
		}

		public Ore (int count)
		{
			Count = count;
		}
	}

	public class Flour : Goods
	{
		public Flour()
		{
		}

		public Flour (int count)
		{
			Count = count;
		}
	}

	public class Bread : Goods
	{
		public Bread()
		{
		}

		public Bread (int count)
		{
			Count = count;
		}
	}

	public class Swords : Goods
	{
		public Swords()
		{
		}

		public Swords (int count)
		{
			Count = count;
		}
	}

	public class Armor : Goods
	{
		public Armor()
		{
		}

		public Armor (int count)
		{
			Count = count;
		}
	}

	public class Horses : Goods
	{
		public Horses()
		{
		}

		public Horses (int count)
		{
			Count = count;
		}
	}
}
