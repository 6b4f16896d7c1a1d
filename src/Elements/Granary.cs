/*
 * Keeps a single food tally that starts at 500, grows through deposits of crop counts or plain
 * numbers, and refuses withdrawals larger than the stock; Save and Load persist just that integer.
 */
using System;
using System.IO;

namespace Elements
{
	public class Granary
	{
		private int foodCount;

		#region Constructor

		public Granary()
		{
			foodCount = 500;
		}

		#endregion

		#region Food deposits

		public void DepositFood(Crop crop)
		{
			foodCount += crop.Count;
		}

		public void DepositFood(int count)
		{
			foodCount += count;
		}

		public void WithdrawFood(int count)
		{
			// Withdrawing exactly the stock is allowed and leaves 0.
			if (count > foodCount)
			{
				throw new ArgumentException("Not enough food to withdraw");
			}
			foodCount -= count;
		}

		#endregion

		#region Properties

		public int FoodCount
		{
			get
			{
				return foodCount;
			}
		}

		#endregion

		#region Load/Save

		public void Save(BinaryWriter writer)
		{
			writer.Write(foodCount);
		}

		public void Load(BinaryReader reader)
		{
			foodCount = reader.ReadInt32();
		}

		#endregion
	}
}
