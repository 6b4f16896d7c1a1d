namespace Elements
{
  /// <summary>
  /// Represents a date in the world.
  /// </summary>
  public class WorldDate
  {
    #region Public Methods

    /// <summary>
    /// Initializes a new world date object.
    /// </summary>
    public WorldDate()
    {
    }


    /// <summary>
    /// Creates a world date with the supplied year and month values.
    /// </summary>
    /// <param name="year">
    /// The year value.
    /// </param>
    /// <param name="month">
    /// The month value.
    /// </param>
    public WorldDate(int year, Month month)
    {
      this.month = month;
      this.year = year;
    }


    /// <summary>
    /// Compares the date value to the supplied year and month values.
    /// </summary>
    /// <param name="year">
    /// The year to compare to.
    /// </param>
    /// <param name="month">
    /// The month to compare to.
    /// </param>
    /// <returns>
    /// <b>True</b> if this date represents the supplied time, <b>false</b> otherwise.
    /// </returns>
    public bool Is(int year, Month month)
    {
      // True only when both year and month match.
      return this.year == year && this.month == month;
    }

    #endregion // Public Methods



    #region Public Properties

    /// <summary>
    /// Gets the month value of the date.
    /// </summary>
    public Month Month
    {
      get
      {
        return month;
      }
      set
      {
        month = value;
      }
    }


    /// <summary>
    /// Gets the current season.
    /// </summary>
    public Season Season
    {
      get
      {
        // Integer division groups months three at a time: numeric values 0-2 give 0, 3-5 give 1.
        // The result depends on Month's numeric values.
        return (Season)((int)month/3);
      }
    }


    /// <summary>
    /// Gets the year value of the date.
    /// </summary>
    public int Year
    {
      get
      {
        return year;
      }
      set
      {
        year = value;
      }
    }

    #endregion // Public Properties


    #region ToString method

    /// <summary>
    /// Returns a human readable representation of the date's value.
    /// </summary>
    /// <returns>
    /// The human readable representation of the date's value.
    /// </returns>
    public override string ToString()
    {
      // Gives, for example, "March of the Year 12".
      return month + " of the Year " + year;
    }

    #endregion // ToString method


    #region Public Persistance Methods


    /// <summary>
    /// Saves this object to a binary stream via a writer.
    /// </summary>
    /// <param name="writer">
    /// The binary writer to write to.
    /// </param>
    public void Save(System.IO.BinaryWriter writer)
    {
      // Two Int32 values, year first and then month (8 bytes in all). Load reads them in this same
      // order.
      writer.Write(year);
      writer.Write((int)month);
    }


    /// <summary>
    /// Loads this object from a binary stream via a reader.
    /// </summary>
    /// <param name="reader">
    /// The binary reader to read from.
    /// </param>
    public void Load(System.IO.BinaryReader reader)
    {
      year = reader.ReadInt32();
      // The enum cast does no range check, so an unknown number is kept as an unnamed Month value.
      month = (Month)reader.ReadInt32();
    }

    #endregion // Public Persistance Methods

    private Month month;
    private int year;
  }
}
