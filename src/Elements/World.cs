using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using Battle;

namespace Elements
{
  /// <summary>
  /// Represents the game world instance.
  /// </summary>
  public class World
  {
    #region Public static methods

    /// <summary>
    /// Creates a new active world instance with the supplied shell.
    /// </summary>
    /// <param name="shell">
    /// The shell instance to use.
    /// </param>
    public static void Create(IShell shell)
    {
      // The new world is kept only through ActiveWorld, which Connect sets. The player is assigned
      // after Connect and before the story starts.
      World world = new World(shell);
      world.Connect();

      world.player = new Lord("Aldwin");
      world.story = new ProvidenceStory();
      world.story.Start(true);
    }

    /// <summary>
    /// Creates a new world from a savefile.
    /// </summary>
    /// <param name="shell">
    /// The shell instance to use.
    /// </param>
    /// <param name="filename">
    /// The savefile path.
    /// </param>
    /// <returns>
    /// <b>True</b> if the world was succesfully loaded, <b>false</b> otherwise.
    /// </returns>
    public static bool Load(IShell shell, string filename)
    {
      // Connect is not called here. Load calls it only after the header checks pass, so a refused
      // file leaves the previous ActiveWorld in place.
      World world = new World(shell);

      // This placeholder player is replaced by the saved manor's owner when the load succeeds.
      world.player = new Lord("");
      return world.Load(filename);
    }

    #endregion // Public static methods




    #region Private EventHandlers

    private EventHandler seasonChanged;
    private EventHandler monthChanged;
    private EventHandler yearChanged;
    private EventHandler badWeather;

    #endregion // Private EventHandlers



    #region Public events

    /// <summary>
    /// Triggered when the world's active season changes.
    /// </summary>
    public event System.EventHandler SeasonChanged
    {
      // For an instance method, Synchronized locks on this World, so concurrent subscribers do not
      // lose each other's delegates.
      [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add
      {
        this.seasonChanged += value;
      }
      [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove
      {
        this.seasonChanged -= value;
      }
    }


    /// <summary>
    /// Triggered when the world's active month changes.
    /// </summary>
    public event System.EventHandler MonthChanged
    {
      [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add
      {
        this.monthChanged += value;
      }
      [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove
      {
        this.monthChanged -= value;
      }
    }


    /// <summary>
    /// Triggered when the world's active year changes.
    /// </summary>
    public event System.EventHandler YearChanged
    {
      [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add
      {
        this.yearChanged += value;
      }
      [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove
      {
        this.yearChanged -= value;
      }
    }


    /// <summary>
    /// Triggered when bad weather starts.
    /// </summary>
    public event System.EventHandler BadWeather
    {
      [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add
      {
        this.badWeather += value;
      }
      [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove
      {
        this.badWeather -= value;
      }
    }

    #endregion // Public events


    #region Constructors

    private World(IShell shell)
    {
      if (shell == null)
      {
        // This is a plain Exception, so a catch for ArgumentNullException will not see it.
        throw new Exception("Argument cannot be null");
      }

      this.shell = shell;
    }

    #endregion // Constructors


    #region Private methods

    /// <summary>
    /// This resets date, weather, random, economics and the message buffer, and makes this world
    /// the active one first. It does not set activeManor.
    /// </summary>
    private void Connect()
    {
      activeWorld = this;

      messageBuffer = new StringBuilder(1000);
      storeMessages = false;

      date = new WorldDate();
      date.Year = 1;
      date.Month = Month.January;

      // A new world opens with clear weather at January's low temperature.
      weather = new Weather(WeatherState.Clear, Weather.LowTemperature(date.Month));

      // The seed is a millisecond count, so only 1000 different sequences (0–999) can occur.
      random = new Random(DateTime.Now.Millisecond);

      economics = new Economics();
      economics["Wheat"] = Wealth.FromCoins(0, 0, 4);
      economics["Barley"] = Wealth.FromCoins(0, 1, 3);
      economics["Peas"] = Wealth.FromCoins(0, 1, 3);
      economics["Oats"] = Wealth.FromCoins(0, 1, 3);
      economics["Flour"] = Wealth.FromCoins(0, 1, 8);
      economics["Bread"] = Wealth.FromCoins(0, 2, 5);
      economics["Wine"] = Wealth.FromCoins(0, 10, 3);
      economics["Ore"] = Wealth.FromCoins(0, 11, 5);
      economics["Stone"] = Wealth.FromCoins(0, 8, 6);
      economics["Wood"] = Wealth.FromCoins(0, 7, 10);
      economics["Swords"] = Wealth.FromCoins(2, 7, 10);
      economics["Armor"] = Wealth.FromCoins(5, 2, 8);
      economics["Horses"] = Wealth.FromCoins(2, 5, 2);
      economics["Mill"] = Wealth.FromCoins(8, 0, 0);
      economics["Bakery"] = Wealth.FromCoins(10, 0, 0);
      economics["Mine"] = Wealth.FromCoins(8, 0, 0);
      economics["Quarry"] = Wealth.FromCoins(5, 0, 0);
      economics["Sawmill"] = Wealth.FromCoins(6, 0, 0);
      economics["WinePress"] = Wealth.FromCoins(7, 0, 0);
      economics["Forge"] = Wealth.FromCoins(10, 0, 0);
      economics["HorseFarm"] = Wealth.FromCoins(12, 0, 0);
    }

    #endregion // Private methods


    #region Public methods

    /// <summary>
    /// Sets the manor of the lord.
    /// </summary>
    /// <param name="manor">
    /// The manor to set.
    /// </param>
    public void SetManor(Manor manor)
    {
      // SetManor and SetPlayer keep the manor's owner in step with the player: whichever is called
      // second sets the owner. The manor must not be null once a player is set.
      activeManor = manor;

      if (player != null)
      {
        manor.Owner = player;
      }
    }


    /// <summary>
    /// Sets the player of this world.
    /// </summary>
    /// <param name="lord">
    /// The lord to set as player.
    /// </param>
    public void SetPlayer(Lord lord)
    {
      player = lord;

      if (activeManor != null)
      {
        activeManor.Owner = player;
      }
    }


    /// <summary>
    /// Saves the world into a savefile.
    /// </summary>
    /// <param name="filename">
    /// The filename to save to.
    /// </param>
    public void Save(string filename)
    {
      // The write order must match the read order in Load: tag, version, story type, story, date,
      // weather, economics, manor.
      BinaryWriter writer =
        new BinaryWriter(System.IO.File.Open(filename, FileMode.Create));

      writer.Write("WorldData");
      writer.Write(version);

      // The full type name lets Load rebuild the story with CreateInstance from this assembly.
      writer.Write(story.GetType().ToString());
      story.Save(writer);
      date.Save(writer);
      weather.Save(writer);
      economics.Save(writer);
      // activeManor must be set before saving.
      activeManor.Save(writer);

      writer.Close();

      ForceMessage("Lord, your game has been saved successfuly.");
    }


    /// <summary>
    /// Loads a world from a savefile.
    /// </summary>
    /// <param name="filename">
    /// The filename to load from.
    /// </param>
    /// <returns>
    /// <b>True</b> if the world was successfuly loaded, <b>false</b> otherwise.
    /// </returns>
    private bool Load(string filename)
    {
      // File.Open is outside the try, so a missing file throws out of Load instead of returning
      // false.
      BinaryReader reader =
        new BinaryReader(System.IO.File.Open(filename, FileMode.Open));

      try
      {
        string worldIdCheck = reader.ReadString();
        if (worldIdCheck != "WorldData")
        {
          ForceMessage("Lord, the file you're trying to load seems to be corrupted.");

          reader.Close();

          return false;
        }

        int worldVersionCheck = reader.ReadInt32();
        // Any number other than version is refused, whether it is higher or lower.
        if (worldVersionCheck != version)
        {
          ForceMessage("Lord, the file you're trying to load is of an older version.");

          reader.Close();

          return false;
        }

        // Connect runs only after both header checks, so a refused file does not replace the
        // active world. Its defaults are then overwritten by the loaded date, weather and
        // economics.
        Connect();

        string storyType = reader.ReadString();
        story = (Story)Assembly.GetExecutingAssembly().CreateInstance(storyType);
        story.Load(reader);
        story.Start(false);

        date.Load(reader);
        weather.Load(reader);
        economics.Load(reader);
        // Connect does not create a manor, so activeManor must already be set when this line runs.
        activeManor.Load(reader);
        player = activeManor.Owner;

        reader.Close();
      }
      catch (IOException)
      {
        reader.Close();

        ForceMessage("Lord, the file you're trying to load seems to be corrupted.");

        return false;
      }

      ForceMessage("Lord, your game has been loaded successfully.");

      return true;
    }


    /// <summary>
    /// Ends the game and reports the result to the player and the shell.
    /// </summary>
    /// <param name="win">
    /// <b>True</b> if won, <b>false</b> otherwise.
    /// </param>
    public void EndGame(bool win)
    {
      ended = true;
      shell.EndGame(win);
    }


    /// <summary>
    /// Goes on to the next chapter of this world's story and carries the player and
    /// the treasury over to it.
    /// </summary>
    /// <param name="story">
    /// The story that is the next chapter.
    /// </param>
    public void NextChapter(Story story)
    {
      // The old manor gets a new unnamed owner, so the player moves to the next world without
      // still owning it.
      activeManor.Owner = new Lord("");

      Wealth treasury = Wealth.FromCoins(0, 0, activeManor.Treasury.Coins);
      World world = new World(shell);

      world.Connect();
      world.player = player;
      world.story = story;
      world.story.Start(true);
      // This needs story.Start to have set the new world's manor, because Connect leaves
      // ActiveManor null.
      world.ActiveManor.Treasury.AddWealth(treasury);
    }

    /// <summary>
    /// Sends a story message to the shell.
    /// </summary>
    /// <param name="message">
    /// The message text.
    /// </param>
    public void StoryMessage(string message)
    {
      shell.StoryMessage(message);
    }


    /// <summary>
    /// Gets a value indicating whether the world stores
    /// messages until <see cref="ResumeMessageTransmit"/> gets called.
    /// </summary>
    public bool StoreMessages
    {
      get
      {
        return storeMessages;
      }
    }

    /// <summary>
    /// Sets the world to stop message transmitting until 
    /// <see cref="ResumeMessageTransmit"/> gets called.
    /// </summary>
    public void PauseMessageTransmit()
    {
      storeMessages = true;
    }


    /// <summary>
    /// Sets the world to start message transmitting again and transmits all stored
    /// messages notwithstanding their importance.
    /// </summary>
    public void ResumeMessageTransmit()
    {
      storeMessages = false;

      // An empty buffer sends nothing to the shell.
      if (messageBuffer.Length > 0)
      {
        shell.Message(messageBuffer.ToString());
      }

      messageBuffer.Remove(0, messageBuffer.Length);
    }

    /// <summary>
    /// Passes a message to the shell. If message transmitting is set to stop at the
    /// moment, the message will be stored.
    /// </summary>
    /// <param name="message">
    /// The message text.
    /// </param>
    public void Message(string message)
    {
      if (storeMessages)
      {
        messageBuffer.Append(message);
        // Every stored message ends with a newline, so "A" and "B" are sent as "A\nB\n".
        messageBuffer.Append("\n");
      }
      else
      {
        shell.Message(message);
      }
    }

    /// <summary>
    /// Passes a reply message to the shell.
    /// </summary>
    /// <param name="message">
    /// The message text.
    /// </param>
    /// <param name="replyVariants">
    /// The player's reply variants.
    /// </param>
    /// <returns>
    /// The chosen variant's index.
    /// </returns>
    public int Message(string message, params string[] replyVariants)
    {
      return shell.Message(message, replyVariants);
    }


    /// <summary>
    /// Starts a battle with the supplied number of enemy actors present.
    /// </summary>
    /// <param name="enemies">
    /// Number of enemy actors present.
    /// </param>
    /// <returns>
    /// <b>True</b> if the player won, <b>false</b> otherwise.
    /// </returns>
    public bool Battle(int enemies)
    {
      // This checks the static active world, not this instance.
      if (activeWorld == null)
      {
        return false;
      }

      // The counts go in and out through BattleForm's static fields, so only one battle can run at
      // a time.
      BattleForm.Knights = activeManor.EquippedKnightCount;
      BattleForm.Outlaws = enemies;

      Thread battleThread = new Thread(new ThreadStart(BattleForm.Run));
      battleThread.Start();

      shell.BattleStarted();

      // This thread blocks until the battle form's thread ends. BattleStarted is called after the
      // battle thread has already started.
      battleThread.Join();
      
      // Losses are the equipped count before the battle minus the knights left. For example, 5
      // equipped with 3 left gives 2 defeated.
      activeManor.KnightsDefeated(activeManor.EquippedKnightCount - BattleForm.Knights);

      shell.BattleEnded();

      // No outlaws left counts as a win, even if no knights are left either.
      return BattleForm.Outlaws <= 0;
    }


    /// <summary>
    /// Forces world to ingnore <b>StoreMessages</b> property and send a message to the shell.
    /// </summary>
    /// <param name="message">
    /// The message text.
    /// </param>
    public void ForceMessage(string message)
    {
      shell.Message(message);
    }


    /// <summary>
    /// Makes a chance generation with the supplied probability.
    /// </summary>
    /// <param name="probability">
    /// The probability of a positive result.
    /// </param>
    /// <returns>
    /// <b>True</b> if chance generated a positive result under the supplied
    /// <i>probability</i> arugment, <b>false</b> otherwise.
    /// </returns>
    public bool GenerateEvent(float probability)
    {
      // NextDouble lies in [0, 1), so a probability of 0 or less never succeeds and 1 or more
      // always does. For example, 0.3 succeeds about 30% of the time.
      return random.NextDouble() < probability;
    }


    /// <summary>
    /// Makes a chance generation with the supplied probability, returning the number of
    /// sequential passes.
    /// </summary>
    /// <param name="probability">
    /// The probability of a positive result.
    /// </param>
    /// <returns>
    /// The number of positive generations in a row.
    /// </returns>
    /// <remarks>
    /// Example: If in 3 sequental tries a chance gives positive, negative and positive result, this
    /// method will return the value of 2. This is useful for the distribution of probability.
    /// </remarks>
    public int GenerateEvents(float probability)
    {
      // At 1 or more the loop below would never end, so 0 is returned instead.
      if (probability >= 1.0f)
      {
        return 0;
      }

      // A single draw is compared with p, p², p³ and so on, so a count of k has chance p^k −
      // p^(k+1). With p = 0.5 and a draw of 0.2, the draw is below 0.5 and 0.25 but not below
      // 0.125, giving 2.
      float lastTry = (float)random.NextDouble();
      int consecutionOfEvents = 0;
      float consecutionProbability = probability;
      while (lastTry < consecutionProbability)
      {
        consecutionOfEvents++;
        consecutionProbability *= probability;
      }

      return consecutionOfEvents;
    }


    /// <summary>
    /// Generates a random value between the supplied limits inclusive.
    /// </summary>
    /// <param name="minLimit">
    /// The inclusize minimum limit for generating a value.
    /// </param>
    /// <param name="maxLimit">
    /// The inclusice maximum limit for generating a value.
    /// </param>
    /// <returns>
    /// The generated value.
    /// </returns>
    public int GenerateValue(int minLimit, int maxLimit)
    {
      // Random.Next excludes its upper bound, and the +1 makes maxLimit inclusive. maxLimit =
      // int.MaxValue overflows, and minLimit > maxLimit throws.
      return random.Next(minLimit, maxLimit + 1);
    }


    private void GenerateWeather()
    {
      int previousTemperature = weather.Temperature;
      int newTemperature = random.Next(Weather.LowTemperature(date.Month),
                                       Weather.HighTemperature(date.Month));

      // Temperature moves at most 8 degrees a month. For example, a previous 2 with a draw of 15
      // gives 10.
      if (newTemperature - previousTemperature > 8)
      {
        newTemperature = previousTemperature + 8;
      }
      else if (newTemperature - previousTemperature < -8)
      {
        newTemperature = previousTemperature - 8;
      }

      // Snow has chance −t/10: −5 gives 0.5, −10 or colder is certain, and 0 or warmer never
      // snows.
      if (GenerateEvent(-newTemperature*0.1f))
      {
        weather = new Weather(WeatherState.Snowing, newTemperature);
        // The weather is replaced before the event is raised, so handlers see the new weather.
        OnBadWeather(EventArgs.Empty);
      }
      else
      {
        // The storm chance rises from 0 at 5 to 0.5 at 10, then falls back to 0 at 15. For
        // example, 11 gives 0.4. It is 0 outside the range 6 to 14.
        float stormProbability = 0;
        if (5 < newTemperature && newTemperature <= 10)
        {
          stormProbability = (newTemperature - 5)*0.1f;
        }
        else if (10 < newTemperature && newTemperature <= 15)
        {
          stormProbability = (15 - newTemperature)*0.1f;
        }

        if (GenerateEvent(stormProbability))
        {
          weather = new Weather(WeatherState.Storming, newTemperature);
          OnBadWeather(EventArgs.Empty);
        }
        else
        {
          weather = new Weather(WeatherState.Clear, newTemperature);
        }
      }
    }


    /// <summary>
    /// Advanced the world's passage of time.
    /// </summary>
    public void AdvanceTime()
    {
      // This relies on month values running 0–11 with January as 0. The check at 640 depends on
      // that as well.
      if ((int)date.Month < 11)
      {
        ++date.Month;
      }
      else
      {
        ++date.Year;
        date.Month = Month.January;
      }

      // Weather is generated before any event is raised, so handlers see the new month's weather.
      GenerateWeather();

      if ((int)date.Month == 0)
      {
        OnYearChanged(EventArgs.Empty);
      }

      // Seasons change at months 0, 3, 6 and 9. In January, YearChanged, SeasonChanged and
      // MonthChanged all fire, in that order.
      if ((int)date.Month%3 == 0)
      {
        OnSeasonChanged(EventArgs.Empty);
      }

      OnMonthChanged(EventArgs.Empty);
    }

    #endregion // Public methods


    #region Public Properties

    /// <summary>
    /// Represents the world "passage of time" instance.
    /// </summary>
    public WorldDate Date
    {
      get
      {
        return date;
      }
    }


    /// <summary>
    /// Represents the world "evironmental events" instance.
    /// </summary>
    public Weather Weather
    {
      get
      {
        return weather;
      }
    }


    /// <summary>
    /// Represents the world "economic events" instance.
    /// </summary>
    public Economics Economics
    {
      get
      {
        return economics;
      }
    }


    /// <summary>
    /// Represents the world's active manor instance.
    /// </summary>
    public Manor ActiveManor
    {
      get
      {
        return activeManor;
      }
    }


    /// <summary>
    /// Represents the player.
    /// </summary>
    public Lord Player
    {
      get
      {
        return player;
      }
    }


    /// <summary>
    /// Gets the interface instance.
    /// </summary>
    public IShell Shell
    {
      get
      {
        return shell;
      }
    }


    /// <summary>
    /// Gets a value indicating whether the game in this world has ended.
    /// </summary>
    public bool Ended
    {
      get
      {
        return ended;
      }
    }


    /// <summary>
    /// Gets the world that is currently in play.
    /// </summary>
    public static World ActiveWorld
    {
      get
      {
        return activeWorld;
      }
    }

    #endregion // Public Properties


    #region Private event methods

    /// <summary>
    /// Triggers the <b>SeasonChanged</b> event.
    /// </summary>
    /// <param name="args">
    /// Empty EventArgs instance.
    /// </param>
    private void OnSeasonChanged(System.EventArgs args)
    {
      if (seasonChanged != null)
      {
        seasonChanged(this, args);
      }
    }


    /// <summary>
    /// Triggers the <b>MonthChanged</b> event.
    /// </summary>
    /// <param name="args">
    /// Empty EventArgs instance.
    /// </param>
    private void OnMonthChanged(System.EventArgs args)
    {
      if (monthChanged != null)
      {
        monthChanged(this, args);
      }
    }


    /// <summary>
    /// Triggers the <b>YearChanged</b> event.
    /// </summary>
    /// <param name="args">
    /// Empty EventArgs instance.
    /// </param>
    private void OnYearChanged(System.EventArgs args)
    {
      if (yearChanged != null)
      {
        yearChanged(this, args);
      }
    }


    /// <summary>
    /// Triggers the <b>BadWeather</b> event.
    /// </summary>
    /// <param name="args">
    /// Empty EventArgs instance.
    /// </param>
    private void OnBadWeather(System.EventArgs args)
    {
      if (badWeather != null)
      {
        badWeather(this, args);
      }
    }

    #endregion // Private event methods

    IShell shell;

    private WorldDate date;
    private Weather weather;
    private Economics economics;
    private Manor activeManor;
    private Lord player;
    private Story story;
    
    private Random random;
    private StringBuilder messageBuffer;
    private bool storeMessages;
    private bool ended;

    private static World activeWorld = null;

    /// <summary>
    /// Raise this number whenever the save layout changes. Files carrying any other number are
    /// refused.
    /// </summary>
    private const int version = 5;
  }
}
