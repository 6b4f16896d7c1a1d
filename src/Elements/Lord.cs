/*
 * Holds one noble's attributes, score and standing with the secular world, the clergy and the
 * order. Save and Load move these fields through a binary stream in one fixed order. Reputation
 * changes post a message to the active world only when this lord is its player.
 */
using System;
using System.IO;

namespace Elements
{
	public class Lord			 // Adelige
	{
		private string name;		// Name
		private int faith;
		private int bravery;
		private int wits;
		private int charisma;
		private int score;			// Punktestand
		private int secularReputation;	// Weltliches Ansehen
		private int clericalReputation;	// Klerikales Ansehen
		private OrderRelation orderRelation;	// Beziehung zum Orden
    
		// -------------------------------
		public Lord(string name)
		{
			// A null name throws; faith, bravery, wits and charisma start at 50 and the relation
			// at Trust, while score and both reputations keep the default 0.
			if (name == null)
			{
				throw new ArgumentException("Argument cannot be null");
			}
			this.name = name;

			this.faith = 50;
			this.bravery = 50;
			this.wits = 50;
			this.charisma = 50;
			this.orderRelation = OrderRelation.Trust;
		}

		// -------------------------------
		public void Save(BinaryWriter writer)
		{
			// The stream carries no names or tags, so this order must match Load field for field;
			// orderRelation is stored as its int value.
			writer.Write(name);
			writer.Write(faith);
			writer.Write(bravery);
			writer.Write(wits);
			writer.Write(charisma);
			writer.Write(secularReputation);
			writer.Write(clericalReputation);
			writer.Write((int)orderRelation);
			writer.Write(score);
		}

		// -------------------------------
		public void Load(BinaryReader reader)
		{
			this.name = reader.ReadString();
			this.faith = reader.ReadInt32();
			this.bravery = reader.ReadInt32();
			this.wits = reader.ReadInt32();
			this.charisma = reader.ReadInt32();
			this.secularReputation = reader.ReadInt32();
			this.clericalReputation = reader.ReadInt32();
			this.orderRelation = (OrderRelation)reader.ReadInt32();
			this.score = reader.ReadInt32();
		}

		// --------------------------------------------
		// Properties
		// --------------------------------------------
		public string Name
		{
			get { return this.name; }
		}

		public int SecularReputation
		{
			get { return secularReputation;}
		}

		public int ClericalReputation
		{
			get { return clericalReputation;}
		}

		public int Faith
		{
			get { return this.faith; }
		}

		public int Bravery
		{
			get { return this.bravery; }
		}

		public int Wits
		{
			get { return this.wits; }
		}

		public int Charisma
		{
			get { return this.charisma; }
		}

		public OrderRelation OrderRelation
		{
			get { return this.orderRelation;}
		}

		public int Score
		{
			get { return this.score; }
		}
		/// <summary>
		/// Moves the relation one step per call, Trust to Favour to Suspicion. Any other value is
		/// left unchanged, so repeated calls stop at Suspicion.
		/// </summary>
		public void OrdersWrath()
		{
			switch(this.OrderRelation)
			{
				case OrderRelation.Trust:
					orderRelation = OrderRelation.Favour ;
					return;
				case OrderRelation.Favour:
					orderRelation = OrderRelation.Suspicion;
					return;
			} 
		}
        
		// --------------------------------------------
		// Method
		// --------------------------------------------
		public void AddScore(int count)
		{
			this.score += count;
		}

		public void IncreaseSecularReputation(int reputation)
		{
			if(World.ActiveWorld.Player == this)
				World.ActiveWorld.Message("Your secular reputation increases by "+ reputation);

			// Capped at 100, though the message reports the full amount: at 95 an increase of 10
			// announces 10 and leaves 100.
			this.secularReputation = Math.Min(secularReputation + reputation, 100); 
		}

		public void DecreaseSecularReputation(int reputation)
		{
			if(World.ActiveWorld.Player == this)
				World.ActiveWorld.Message("Your secular reputation decreases by "+ reputation);

			// Decreases have no lower bound, so the value can drop below 0.
			secularReputation -= reputation; 
		}
		public void IncreaseClericalReputation(int reputation)
		{
			if(World.ActiveWorld.Player == this)
				World.ActiveWorld.Message("Your clerical reputation increases by "+ reputation);

			clericalReputation = Math.Min(clericalReputation + reputation, 100); 
		}

		public void DecreaseClericalReputation(int reputation)
		{
			if(World.ActiveWorld.Player == this)
				World.ActiveWorld.Message("Your clerical reputation decreases by "+ reputation);
					
			clericalReputation -= reputation; 
		}
	}
}
