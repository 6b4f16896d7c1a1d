using System;

namespace Elements
{
  /// <summary>
  /// Represents a game resource that can be accumulated.
  /// </summary>
  public class Wealth
  {
    #region Public Static Fields

    /// <summary>
    /// Empty wealth object.
    /// </summary>
    public static Wealth Empty
    {
      get
      {
        // This is one shared instance. AddWealth, SubstractWealth and MultiplyWealth change their
        // object in place, so they must never be called on Empty.
        return empty;
      }
    }

    #endregion // Public Static Fields


    #region Public Static methods

    /// <summary>
    /// Creates a wealth object from a number of coins of each denomination.
    /// </summary>
    /// <param name="goldenCoins">
    /// The number of golden coins.
    /// </param>
    /// <param name="silverCoins">
    /// The number of silver coins.
    /// </param>
    /// <param name="copperCoins">
    /// The number of copper coins.
    /// </param>
    /// <returns>
    /// The created wealth object.
    /// </returns>
    public static Wealth FromCoins(int goldenCoins, int silverCoins, int copperCoins)
    {
      Wealth wealth = new Wealth();
      // FromCoins(1,3,0) is 240 + 36 = 276 copper. Arguments may exceed a denomination or be
      // negative, because only the total is kept.
      wealth.coins = goldenCoins*240 + silverCoins*12 + copperCoins;
      return wealth;
    }


    #endregion // StaticMethods


    #region Private Static Fields

    
    static Wealth empty = new Wealth();


    #endregion // Private Static Fields

    
    #region Public methods

    /// <summary>
    /// Adds the value of the supplied coins to this wealth object.
    /// </summary>
    /// <param name="goldenCoins">
    /// The number of golden coins.
    /// </param>
    /// <param name="silverCoins">
    /// The number of silver coins.
    /// </param>
    /// <param name="copperCoins">
    /// The number of copper coins.
    /// </param>
    /// <returns>
    /// This wealth object considering the added wealth.
    /// </returns>
    public Wealth AddWealth(int goldenCoins, int silverCoins, int copperCoins)
    {
      // This changes the object and returns it, so calls chain, and every holder of the same
      // reference sees the change.
      coins += goldenCoins*240 + silverCoins*12 + copperCoins;
      return this;
    }


    /// <summary>
    /// Adds the value of the supplied wealth object to this wealth object.
    /// </summary>
    /// <param name="wealth">
    /// The wealth object to add from.
    /// </param>
    /// <returns>
    /// This wealth object considering the added wealth.
    /// </returns>
    public Wealth AddWealth(Wealth wealth)
    {
      return AddWealth(0, 0, wealth.coins);
    }


    /// <summary>
    /// Adds the wealth of the two wealth object suplied as parameters and returns the result in a new
    /// wealth object.
    /// </summary>
    /// <param name="currentWealth">
    /// The first operand wealth.
    /// </param>
    /// <param name="otherWealth">
    /// The second operand wealth.
    /// </param>
    /// <returns>
    /// The wealth whose value is the sum of the operands values.
    /// </returns>
    public static Wealth operator+(Wealth currentWealth, Wealth otherWealth)
    {
      // The left operand is copied first, so neither operand changes.
      return Wealth.FromCoins(0, 0, currentWealth.coins).AddWealth(otherWealth);
    }


    /// <summary>
    /// Substracts the value of the supplied coins from this wealth object.
    /// </summary>
    /// <param name="goldenCoins">
    /// The number of golden coins.
    /// </param>
    /// <param name="silverCoins">
    /// The number of silver coins.
    /// </param>
    /// <param name="copperCoins">
    /// The number of copper coins.
    /// </param>
    /// <returns>
    /// This wealth object.
    /// </returns>
    public Wealth SubstractWealth(int goldenCoins, int silverCoins, int copperCoins)
    {
      coins -= goldenCoins*240 + silverCoins*12 + copperCoins;
      return this;
    }


    /// <summary>
    /// Substracts the value of the supplied wealth object from this wealth object.
    /// </summary>
    /// <param name="wealth">
    /// The wealth object to substract from.
    /// </param>
    /// <returns>
    /// This wealth object considering the substracted wealth.
    /// </returns>
    public Wealth SubstractWealth(Wealth wealth)
    {
      return SubstractWealth(0, 0, wealth.coins);
    }


    /// <summary>
    /// Substracts the wealth of the hither supplied as a parameter from the current wealth
    /// and returns the result in a new wealth object.
    /// </summary>
    /// <param name="currentWealth">
    /// The left operand wealth.
    /// </param>
    /// <param name="otherWealth">
    /// The right operand wealth.
    /// </param>
    /// <returns>
    /// The wealth whose value is the operands values' difference.
    /// </returns>
    public static Wealth operator-(Wealth currentWealth, Wealth otherWealth)
    {
      // The left operand is copied first, so neither operand changes. The result may be negative.
      return Wealth.FromCoins(0, 0, currentWealth.coins).SubstractWealth(otherWealth);
    }


    /// <summary>
    /// Multiplies this wealth by the supplied multiplier value.
    /// </summary>
    /// <param name="multiplier">
    /// The multiplier value.
    /// </param>
    /// <returns>
    /// This wealth object considering the changes.
    /// </returns>
    public Wealth MultiplyWealth(int multiplier)
    {
      // This is int arithmetic, so a large product wraps around unless the build checks
      // arithmetic.
      coins *= multiplier;
      return this;
    }


    /// <summary>
    /// Multiplies this wealth object by the supplied multiplier value.
    /// </summary>
    /// <param name="multiplier">
    /// The multiplier value.
    /// </param>
    /// <returns>
    /// This wealth object considering the changes.
    /// </returns>
    public Wealth MultiplyWealth(float multiplier)
    {
      // The result truncates toward zero, so 7 copper times 0.5 gives 3.
      coins = (int)(coins*multiplier);
      return this;
    }


    /// <summary>
    /// Multiplies the wealth supplied as parameter by the supplied multiplier.
    /// </summary>
    /// <param name="wealth">
    /// The wealth to be multiplied.
    /// </param>
    /// <param name="multiplier">
    /// The multiplier value.
    /// </param>
    /// <returns>
    /// The resulting wealth in a new wealth object.
    /// </returns>
    public static Wealth operator* (Wealth wealth, int multiplier)
    {
      return Wealth.FromCoins(0, 0, wealth.coins).MultiplyWealth(multiplier);
    }


    /// <summary>
    /// Multiplies the wealth supplied as parameter by the supplied multiplier.
    /// </summary>
    /// <param name="wealth">
    /// The wealth to be multiplied.
    /// </param>
    /// <param name="multiplier">
    /// The multiplier value.
    /// </param>
    /// <returns>
    /// The resulting wealth in a new wealth object.
    /// </returns>
    public static Wealth operator* (Wealth wealth, float multiplier)
    {
      return Wealth.FromCoins(0, 0, wealth.coins).MultiplyWealth(multiplier);
    }


    /// <summary>
    /// Multiplies the wealth supplied as parameter by the supplied multiplier.
    /// </summary>
    /// <param name="multiplier">
    /// The multiplier value.
    /// </param>
    /// <param name="wealth">
    /// The wealth to be multiplied.
    /// </param>
    /// <returns>
    /// The resulting wealth in a new wealth object.
    /// </returns>
    public static Wealth operator* (float multiplier, Wealth wealth)
    {
      return wealth*multiplier;
    }


    /// <summary>
    /// Multiplies the wealth supplied as parameter by the supplied multiplier.
    /// </summary>
    /// <param name="multiplier">
    /// The multiplier value.
    /// </param>
    /// <param name="wealth">
    /// The wealth to be multiplied.
    /// </param>
    /// <returns>
    /// The resulting wealth in a new wealth object.
    /// </returns>
    public static Wealth operator* (int multiplier, Wealth wealth)
    {
      return wealth*multiplier;
    }


    /// <summary>
    /// Compares two wealth objects by their values.
    /// </summary>
    /// <param name="currentWealth">
    /// The first supplied wealth object.
    /// </param>
    /// <param name="otherWealth">
    /// The second supplied wealth object.
    /// </param>
    /// <returns>
    /// <b>true</b> if the value of the first wealth object is greater than
    /// that of the second wealth object, <b>false</b> otherwise.
    /// </returns>
    public static bool operator>(Wealth currentWealth, Wealth otherWealth)
    {
      // There is no == overload, so == compares references. Equal value means neither > nor <
      // holds. A null operand throws here.
      return currentWealth.coins > otherWealth.coins;
    }


    /// <summary>
    /// Compares two wealth objects by their values.
    /// </summary>
    /// <param name="currentWealth">
    /// The first supplied wealth object.
    /// </param>
    /// <param name="otherWealth">
    /// The second supplied wealth object.
    /// </param>
    /// <returns>
    /// <b>true</b> if the value of the first wealth object is lesser than
    /// that of the second wealth object, <b>false</b> otherwise.
    /// </returns>
    public static bool operator<(Wealth currentWealth, Wealth otherWealth)
    {
      return currentWealth.coins < otherWealth.coins;
    }

    #endregion // Public methods


    #region Public Properties

    /// <summary>
    /// Gets the number of golden coins that constitute the value of this wealth.
    /// </summary>
    public int GoldenCoins
    {
      get
      {
        // For example, 276 copper splits into 1 golden (276/240), 3 silver (36/12) and 0 copper.
        // With a negative total, integer division and remainder truncate toward zero, so each part
        // comes out zero or negative.
        return coins/240;
      }
    }


    /// <summary>
    /// Gets the number of silver coins that constitute the value of this wealth.
    /// </summary>
    public int SilverCoins
    {
      get
      {
        return (coins%240)/12;
      }
    }


    /// <summary>
    /// Gets the number of copper coins that constitute the value of this wealth.
    /// </summary>
    public int CopperCoins
    {
      get
      {
        return coins%12;
      }
    }


    /// <summary>
    /// Gets the value of this wealth in copper coins.
    /// </summary>
    public int Coins
    {
      get
      {
        return coins;
      }
    }

    #endregion // Public Properties


    #region Public Persistance Methods


    /// <summary>
    /// Saves this object to a binary stream via a writer.
    /// </summary>
    /// <param name="writer">
    /// The binary writer to write to.
    /// </param>
    public void Save(System.IO.BinaryWriter writer)
    {
      // This writes a single Int32, and Load must read exactly that.
      writer.Write(coins);
    }


    /// <summary>
    /// Loads this object from a binary stream via a reader.
    /// </summary>
    /// <param name="reader">
    /// The binary reader to read from.
    /// </param>
    public void Load(System.IO.BinaryReader reader)
    {
      coins = reader.ReadInt32();
    }

    #endregion // Public Persistance Methods


    #region Public ToString method

    /// <summary>
    /// Returns a human readable string representing the value of this wealth object.
    /// </summary>
    /// <returns>
    /// The string representation of this wealth object's value.
    /// </returns>
    public override string ToString()
    {
      int coinsQuantity = 0;
      string wealthDescription = String.Empty;

      // Only positive parts are printed, so both zero and negative totals print as "0 coins".
      if (GoldenCoins > 0)
      {
        wealthDescription = GoldenCoins + " golden";
        coinsQuantity += GoldenCoins;
      }

      if (SilverCoins > 0)
      {
        if (wealthDescription != String.Empty)
        {
          // A comma is used only when copper follows, as in "1 golden, 3 silver and 5 copper".
          // Without copper the result reads "1 golden and 3 silver".
          if (CopperCoins != 0)
          {
            wealthDescription += ", ";
          }
          else
          {
            wealthDescription += " and ";
          }
        }

        wealthDescription += SilverCoins + " silver";
        coinsQuantity += SilverCoins;
      }

      if (CopperCoins > 0)
      {
        if (wealthDescription != String.Empty)
        {
          wealthDescription += " and ";
        }

        wealthDescription += CopperCoins + " copper";
        coinsQuantity += CopperCoins;
      }

      if (wealthDescription == String.Empty)
      {
        wealthDescription = "0";
      }

      // The plural follows the number of physical coins. One copper gives "1 copper coin", while 1
      // golden and 1 copper gives "coins".
      if (coinsQuantity == 1)
      {
        wealthDescription += " coin";
      }
      else
      {
        wealthDescription += " coins";
      }

      return wealthDescription;
    }

    #endregion Public ToString method

    /// <summary>
    /// This holds the whole value in copper, where 1 golden is 240 and 1 silver is 12. Nothing here
    /// clamps subtraction, so it may go negative. The int range caps it near 8.9 million golden.
    /// </summary>
    private int coins;
  }
}
