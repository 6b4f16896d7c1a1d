namespace Elements
{
  /// <summary>
  /// Represents weather that represents a passage of events.
  /// </summary>
  public struct Weather
  {
    #region Constructors

    /// <summary>
    /// Creates an instance of a weather struct.
    /// </summary>
    /// <param name="state">
    /// The current weather state.
    /// </param>
    /// <param name="temperature">
    /// The current temperature.
    /// </param>
    public Weather(WeatherState state, int temperature)
    {
      // Both fields are set here, so State and Temperature are fixed for the life of the value;
      // only Load changes them.
      this.state = state;
      this.temperature = temperature;
    }

    #endregion // Constructors


    #region Public Properties

    /// <summary>
    /// Gets the current weather state.
    /// </summary>
    public WeatherState State
    {
      get
      {
        return state;
      }
    }


    /// <summary>
    /// Gets the current temperature.
    /// </summary>
    public int Temperature
    {
      get
      {
        return temperature;
      }
    }

    #endregion // Public Methods


    #region Public Persistance Methods


    /// <summary>
    /// Saves this object to a binary stream via a writer.
    /// </summary>
    /// <param name="writer">
    /// The binary writer to write to.
    /// </param>
    public void Save(System.IO.BinaryWriter writer)
    {
      // State is written first, then temperature, as two Int32 values (8 bytes). Load must keep
      // this order.
      writer.Write((int)state);
      writer.Write(temperature);
    }


    /// <summary>
    /// Loads this object from a binary stream via a reader.
    /// </summary>
    /// <param name="reader">
    /// The binary reader to read from.
    /// </param>
    public void Load(System.IO.BinaryReader reader)
    {
      // Load changes this struct in place. Calling it on a copy, such as a property result, leaves
      // the original unchanged.
      state = (WeatherState)reader.ReadInt32();
      temperature = reader.ReadInt32();
    }

    #endregion // Public Persistance Methods


    #region Public Static Methods

    /// <summary>
    /// Gets the average high temperature for the supplied month.
    /// </summary>
    /// <param name="month">
    /// The month to get temperature for.
    /// </param>
    /// <returns>
    /// The average high temperature for the supplied month.
    /// </returns>
    public static int HighTemperature(Month month)
    {
      // Taken as an average of Berlin, Warsow and Vienna
      switch (month)
      {
      // For every named month, this high is greater than LowTemperature for the same month. For
      // example, January gives 5 against -3.
      case Month.January:
        return 5;

      case Month.February:
        return 7;

      case Month.March:
        return 11;

      case Month.April:
        return 15;

      case Month.May:
        return 17;

      case Month.June:
        return 20;

      case Month.July:
        return 22;

      case Month.August:
        return 21;

      case Month.September:
        return 20;

      case Month.October:
        return 12;

      case Month.November:
        return 5;

      // December is the only month with a negative high.
      case Month.December:
        return -1;

      default:
        // A value outside the named months gets 0 here and from LowTemperature, so its range
        // collapses to 0..0.
        return 0;
      }
    }


    /// <summary>
    /// Gets the average low temperature for the supplied month.
    /// </summary>
    /// <param name="month">
    /// The month to get temperature for.
    /// </param>
    /// <returns>
    /// The average low temperature for the supplied month.
    /// </returns>
    public static int LowTemperature(Month month)
    {
      // Taken as an average of Berlin, Warsow and Vienna
      switch (month)
      {
      case Month.January:
        return -3;

      case Month.February:
        return 0;

      case Month.March:
        return 5;

      case Month.April:
        return 10;

      case Month.May:
        return 12;

      case Month.June:
        return 14;

      case Month.July:
        return 16;

      case Month.August:
        return 15;

      case Month.September:
        return 14;

      case Month.October:
        return 6;

      case Month.November:
        return -2;

      case Month.December:
        return -5;

      default:
        // Matches HighTemperature's default, so an unknown month has a 0..0 range.
        return 0;
      }
    }

    #endregion // Public Static Methods

    private WeatherState state;
    private int temperature;
  }
}
