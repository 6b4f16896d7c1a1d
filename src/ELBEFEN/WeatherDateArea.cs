/*
 * Lays out and paints a fixed-height panel that shows the active world's weather and date. Both
 * the constructor and the Location setter run Init, which derives every sub-rectangle from the
 * location, so the layout is worked out once per position and not on every frame. Draw then paints
 * the backgrounds, outlines, weather icon and text into those cached rectangles. It reads Weather
 * and Date from World.ActiveWorld on each call, so an active world must exist before Draw runs.
 */
using System.Drawing;
using Elements;

namespace ELBEFEN
{
  // <remarks>
  /// <summary>
  /// Class that represents the weather & date area.
  /// </summary>
  /// </remarks>
  public class WeatherDateArea
  {
    #region Constructors

    /// <remarks>
    /// <summary>
    /// Constructs the weather & date area.
    /// </summary>
    /// <param name="location">Top-left coordinates that determine the location.</param>
    /// </remarks>
    public WeatherDateArea(Point location)
    {
      this.location = location;

      // The panel takes the treasury bitmap's width. The height of 64 holds three rows: a 20-pixel
      // header, then two 16-pixel rows, each 4 pixels below the one above. That ends at 60,
      // leaving 4 pixels spare.
      width = GUI.Current.bitmapTreasury.Width;
      height = 64;

      // Init reads width and height to build destArea, so both must be assigned before this call.
      Init();
    }

    #endregion // Constructors


    #region Private methods

    /// <remarks>
    /// <summary>
    /// Initializes the weather & date area.
    /// </summary>
    /// </remarks>
    private void Init()
    {
      //Prepare the graphics area
      Bitmap bitmap = new Bitmap(2, 2);
      Graphics gfx = Graphics.FromImage(bitmap);

      //Prepare destination
      destArea = new Rectangle(location.X, location.Y, width, height);
      
      // Worked layout for location (0,0): the header spans y 0–20, the state row y 24–40 and the
      // month/year row y 44–60. The state box spans x 4–97 and the icon starts at x 101.
      int valuesHeight = 16;
      destWeatherDate = new Rectangle(destArea.X, destArea.Y, destArea.Width, 20);
      destWeatherDateWeatherState = new Rectangle(destArea.X + 4, destWeatherDate.Bottom + 4,
                                                  93, valuesHeight);
      // The icon slot is sized from the clear icon alone. Draw scales the snowing and storming
      // icons into this same rectangle, so icons of another size get stretched.
      destWeatherDateWeatherIcon = new Rectangle(destWeatherDateWeatherState.Right + 4,
                                                 destWeatherDate.Bottom + 4,
                                                 GUI.Current.stateClearIcon.Width,
                                                 GUI.Current.stateClearIcon.Height);
      destWeatherDateWeatherTemperature = new Rectangle(destWeatherDateWeatherIcon.Right + 4,
                                                        destWeatherDate.Bottom + 4,
                                                        30, valuesHeight);
      // The second row starts at the state box's left edge, one gap below it. The year label and
      // year value follow to its right, each 4 pixels further on.
      destWeatherDateMonthValue = new Rectangle(destWeatherDateWeatherState.X,
                                                destWeatherDateWeatherState.Bottom + 4,
                                                66, valuesHeight);
      destWeatherDateYear = new Rectangle(destWeatherDateMonthValue.Right + 4,
                                          destWeatherDateMonthValue.Y,
                                          48, valuesHeight);
      destWeatherDateYearValue = new Rectangle(destWeatherDateYear.Right + 4,
                                               destWeatherDateYear.Y,
                                               32, valuesHeight);
      gfx.Dispose();
      bitmap.Dispose();
    }

    #endregion // Private methods


    #region Public methods

    /// <remarks>
    /// <summary>
    /// Draws the weather & date area.
    /// </summary>
    /// <param name="g">Graphics context to draw at.</param>
    /// </remarks>
    public void Draw(Graphics g)
    {
      g.DrawRectangle(Pens.Black, destArea);

      // Background images and outlines are drawn before any text so the strings end up on top of
      // them.
      g.DrawImage(GUI.Current.bitmapWeather, destWeatherDate);
      g.DrawRectangle(Pens.Black, destWeatherDate);
      
      // A state other than the three listed leaves the icon slot empty.
      switch(Weather.State)
      {
      case WeatherState.Clear:
        g.DrawImage(GUI.Current.stateClearIcon, destWeatherDateWeatherIcon);
        break;
      case WeatherState.Snowing:
        g.DrawImage(GUI.Current.stateSnowingIcon, destWeatherDateWeatherIcon);
        break;
      case WeatherState.Storming:
        g.DrawImage(GUI.Current.stateStormingIcon, destWeatherDateWeatherIcon);
        break;
      }

      g.DrawImage(GUI.Current.bitmapValues, destWeatherDateMonthValue);
      g.DrawRectangle(Pens.Black, destWeatherDateMonthValue);
      g.DrawImage(GUI.Current.bitmapValues, destWeatherDateYearValue);
      g.DrawRectangle(Pens.Black, destWeatherDateYearValue);


      g.DrawString("Weather & Date", GUI.Current.fontTitles, Brushes.Black, destWeatherDate);
        // Centres the text horizontally: x = left + (box width − text width)/2, using integer
        // division. For example, a 93-wide box and 40-pixel-wide text give left + 26.
        g.DrawString(Weather.State.ToString(), GUI.Current.fontSmall, Brushes.Black,
                     new Rectangle(destWeatherDateWeatherState.X +
                     (destWeatherDateWeatherState.Width - (int)g.MeasureString(Weather.State.ToString(), GUI.Current.fontSmall).Width)/2,
                     destWeatherDateWeatherState.Y,
                     destWeatherDateWeatherState.Width,
                     destWeatherDateWeatherState.Height));
      // The sign picks the colour. Only positive values get an explicit "+", because the integer's
      // own ToString already puts a minus sign on negatives.
      if (Weather.Temperature > 0)
      {
        // Right-aligns the text by starting it at Right minus its measured width. For example,
        // text 18 pixels wide starts at Right − 18. The box keeps its full width, so the text is
        // not clipped on the right.
        g.DrawString("+" + Weather.Temperature.ToString(), GUI.Current.fontDigits, Brushes.Goldenrod,
                     new Rectangle(destWeatherDateWeatherTemperature.Right -
                     (int)g.MeasureString("+" + Weather.Temperature.ToString(),
                     GUI.Current.fontDigits).Width,
                     destWeatherDateWeatherTemperature.Y,
                     destWeatherDateWeatherTemperature.Width,
                     destWeatherDateWeatherTemperature.Height));
      }
      else if (Weather.Temperature == 0)
      {
        g.DrawString(Weather.Temperature.ToString(), GUI.Current.fontDigits, Brushes.WhiteSmoke,
                     new Rectangle(destWeatherDateWeatherTemperature.Right -
                     (int)g.MeasureString(Weather.Temperature.ToString(),
                     GUI.Current.fontDigits).Width,
                     destWeatherDateWeatherTemperature.Y,
                     destWeatherDateWeatherTemperature.Width,
                     destWeatherDateWeatherTemperature.Height));
      }
      else if (Weather.Temperature < 0)
      {
        g.DrawString(Weather.Temperature.ToString(), GUI.Current.fontDigits, Brushes.Azure,
                     new Rectangle(destWeatherDateWeatherTemperature.Right -
                     (int)g.MeasureString(Weather.Temperature.ToString(),
                     GUI.Current.fontDigits).Width,
                     destWeatherDateWeatherTemperature.Y,
                     destWeatherDateWeatherTemperature.Width,
                     destWeatherDateWeatherTemperature.Height));
      }

      g.DrawString("Year", GUI.Current.fontSmall, Brushes.Black,
                   new Rectangle(destWeatherDateYear.X +
                   (destWeatherDateYear.Width - (int)g.MeasureString("Year", GUI.Current.fontSmall).Width)/2,
                   destWeatherDateYear.Y,
                   destWeatherDateYear.Width,
                   destWeatherDateYear.Height));

      // The month is centred in its value box, the same way as the weather state.
      g.DrawString(Date.Month.ToString(), GUI.Current.fontSmall, Brushes.Black,
                   new Rectangle(destWeatherDateMonthValue.X +
                   (destWeatherDateMonthValue.Width - (int)g.MeasureString(Date.Month.ToString(), GUI.Current.fontSmall).Width)/2,
                   destWeatherDateMonthValue.Y,
                   destWeatherDateMonthValue.Width,
                   destWeatherDateMonthValue.Height));

      // The year is right-aligned, like the temperature, so its last digit sits near the box's
      // right edge.
      g.DrawString(Date.Year.ToString(), GUI.Current.fontDigits, Brushes.Black,
                   new Rectangle(destWeatherDateYearValue.Right -
                   (int)g.MeasureString(Date.Year.ToString(),
                   GUI.Current.fontDigits).Width,
                   destWeatherDateYearValue.Y,
                   destWeatherDateYearValue.Width,
                   destWeatherDateYearValue.Height));
    }

    #endregion // Public methods


    #region Public properties

    /// <remarks>
    /// <summary>
    /// Gets the location of the weather & date area.
    /// </summary>
    /// </remarks>
    public Rectangle DestArea
    {
      get
      {
        return destArea;
      }
    }


    /// <remarks>
    /// <summary>
    /// Gets and Sets the location in the GUI.
    /// </summary>
    /// </remarks>
    public Point Location
    {
      get
      {
        return location;
      }
      set
      {
        location = value;
        // Recomputes every rectangle from the new location so the whole panel moves. Width and
        // height stay as they were set at construction.
        Init();
      }
    }

    /// <remarks>
    /// <summary>
    /// Gathers weather info from active world.
    /// </summary>
    /// </remarks>
    public Weather Weather
    {
      get
      {
        // Every read goes through World.ActiveWorld. Weather is a struct, so this returns a copy
        // of the world's current weather.
        return World.ActiveWorld.Weather;
      }
    }


    /// <remarks>
    /// <summary>
    /// Gathers world date from active world.
    /// </summary>
    /// </remarks>
    public WorldDate Date
    {
      get
      {
        // Returns the world's own date object, so Draw always shows its current month and year.
        return World.ActiveWorld.Date;
      }
    }

    #endregion // Public properties

    #region Private fields
    /// <summary>
    /// Width and height are set once in the constructor. Init reads them together with location.
    /// </summary>
    private Point location;
    private int width;
    private int height;

    private Rectangle destArea;

    //Weather, date
    private Rectangle destWeatherDate;
    private Rectangle destWeatherDateMonthValue;
    private Rectangle destWeatherDateYear;
    private Rectangle destWeatherDateYearValue;
    private Rectangle destWeatherDateWeatherState;
    private Rectangle destWeatherDateWeatherTemperature;
    private Rectangle destWeatherDateWeatherIcon;
    private Rectangle destWeatherDateDate;
    #endregion // Private fields
  }
}
