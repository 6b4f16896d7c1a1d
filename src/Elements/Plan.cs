/*
 * Plans a manor's farm year as twelve monthly actions and carries out the action for the current
 * month. Generate picks random spring and autumn crops and marks their planting and harvest
 * months, and Execute dispatches on the entry for World.ActiveWorld.Date.Month. The harvest and
 * work paths move goods into the treasury, granary, warehouse, mill and bakery, and lower serf
 * mood for high taxes or unwelcome work. timesWorked counts productive work months and is reset by
 * the world's YearChanged event. Save and Load write and read the plan in one fixed order that
 * must stay in step.
 */
using System;
using System.IO;

namespace Elements
{
    /// <summary>
    /// One planned step: Type says what to do, and Argument carries a Crop for plantings or a
    /// building key for Working.
    /// </summary>
    public struct Action
    {
        private Activity type;
        public Activity Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        private object argument;
        public Object Argument
        {
            set
            {
                argument = value;
            }
            get
            {
                return argument;
            }
        }

        public override string ToString()
        {
            return type.ToString() + " " + argument;
        }

        /// <summary>
        /// Writes the Activity as an int, then, for plantings, the crop's runtime type name
        /// followed by the crop's own data, and for Working the argument as text. Other activities
        /// write nothing more, and Load reads everything back in exactly this order.
        /// </summary>
        public void Save(BinaryWriter writer)
        {

            writer.Write((int)type);
            switch (type)
            {
                case Activity.SpringPlanting:
                    writer.Write(argument.GetType().ToString());
                    (argument as Crop).Save(writer);
                    break;
                case Activity.AutumnPlanting:
                    writer.Write(argument.GetType().ToString());
                    (argument as Crop).Save(writer);
                    break;
                case Activity.Working:
                    writer.Write(argument.ToString());
                    break;
            }

        }
        public void Load(BinaryReader reader)
        {
            type = (Activity)reader.ReadInt32();
            switch (type)
            {
                case Activity.SpringPlanting:
                    string typeStr = reader.ReadString();
                    // The saved full type name is resolved through the executing assembly, which
                    // creates the instance with its parameterless constructor; c.Load then fills
                    // the new crop from the stream.
                    Crop c = (Crop)System.Reflection.Assembly.GetExecutingAssembly().CreateInstance(typeStr);
                    c.Load(reader);
                    argument = c;
                    break;
                case Activity.AutumnPlanting:
                    typeStr = reader.ReadString();
                    c = (Crop)System.Reflection.Assembly.GetExecutingAssembly().CreateInstance(typeStr);
                    c.Load(reader);
                    argument = c;
                    break;
                case Activity.Working:
                    argument = reader.ReadString();
                    break;
            }
        }
    }

    public class Plan
    {
        /// <summary>
        /// Indexed by (int)Month, with one entry per month; Execute, Work and MonthsTillHarvest all
        /// read entries relative to the current date.
        /// </summary>
        private Action[] actions;
        public Action[] Actions
        {
            get
            {
                return actions;
            }
        }

        private Manor manor;
        /// <summary>
        /// Number of months this year in which a building produced something; Work penalises mood
        /// once more than three have happened.
        /// </summary>
        private int timesWorked;

        /// <summary>
        /// Subscribing to YearChanged makes timesWorked start every year at zero; the first plan is
        /// then generated without being shown.
        /// </summary>
        public Plan(Manor manor)
        {
            if (manor == null)
            {
                throw new Exception("Argument cannot be null");
            }
            this.manor = manor;
            this.actions = new Action[12];
            World.ActiveWorld.YearChanged += new EventHandler(OnYearChanged);
            Generate(false);
        }

        public void OnYearChanged(object sender, EventArgs args)
        {
            timesWorked = 0;
        }

        public void Save(BinaryWriter writer)
        {
            writer.Write(actions.Length);
            for (int i = 0; i < actions.Length; i++)
            {
                actions[i].Save(writer);
            }
            writer.Write(timesWorked);
        }
        /// <summary>
        /// Replaces the array with one of the saved length. actions[i].Load changes the array
        /// element itself, because an array element of a struct type is a variable, so the loaded
        /// values are kept.
        /// </summary>
        public void Load(BinaryReader reader)
        {
            actions = new Action[reader.ReadInt32()];
            for (int i = 0; i < actions.Length; i++)
            {
                actions[i].Load(reader);
            }
            timesWorked = reader.ReadInt32();
        }

        /// <summary>
        /// Sets every month's Type to None, then uses each GenerateValue(0, 1) result to choose a
        /// crop: 0 gives Peas or Barley and 1 gives Oats or Wheat. Entries are written in the order
        /// spring planting, spring harvest, harvest of the autumn crop already in the field, then
        /// autumn planting, so a later entry overwrites an earlier one in the same month. When show
        /// is true the plan goes to the shell's AlterPlan, except in year 10.
        /// </summary>
        public void Generate(bool show)
        {
            for (int i = 0; i < 12; i++)
            {
                actions[i].Type = Activity.None;
            }

            Crop springCrop = null;
            Crop autumnCrop = null;

            int cropType = World.ActiveWorld.GenerateValue(0, 1);
            switch (cropType)
            {
                case 0:
                    springCrop = new Peas();                    
                    break;
                case 1:                    
                    springCrop = new Oats();                    
                    break;
            }

            cropType = World.ActiveWorld.GenerateValue(0, 1);
            switch (cropType)
            {
                case 0:
                    autumnCrop = new Barley();
                    break;
                case 1:
                    autumnCrop = new Wheat();
                    break;
            }

            actions[(int)springCrop.PlantMonth].Type = Activity.SpringPlanting;
            actions[(int)springCrop.PlantMonth].Argument = springCrop;

            actions[(int)springCrop.HarvestMonth].Type = Activity.SpringHarvesting;

            // Marks the harvest of the crop already growing in the field; the harvest month of the
            // newly chosen autumn crop is not marked here.
            if (manor.Field.AutumnCrop != null)
            {
                actions[(int)manor.Field.AutumnCrop.HarvestMonth].Type = Activity.AutumnHarvesting;
            }
            actions[(int)autumnCrop.PlantMonth].Type = Activity.AutumnPlanting;
            actions[(int)autumnCrop.PlantMonth].Argument = autumnCrop;

            if (show && World.ActiveWorld.Date.Year!=10)
            {
                World.ActiveWorld.Shell.AlterPlan(actions);
            }
        }

        /// <summary>
        /// Runs the action planned for the current month; None and any type not listed do nothing.
        /// For Working, the argument's text is the key into manor.Buildings.
        /// </summary>
        public void Execute()
        {
            switch (actions[(int)World.ActiveWorld.Date.Month].Type)
            {
                case Activity.SpringPlanting:
                    SpringPlant(actions[(int)World.ActiveWorld.Date.Month].Argument as Crop);
                    break;
                case Activity.SpringHarvesting:
                    SpringHarvest();
                    break;
                case Activity.AutumnPlanting:
                    AutumnPlant(actions[(int)World.ActiveWorld.Date.Month].Argument as Crop);
                    break;
                case Activity.AutumnHarvesting:
                    AutumnHarvest();
                    break;
                case Activity.Working:
                    Work(manor.Buildings[actions[(int)World.ActiveWorld.Date.Month].Argument.ToString()]);
                    break;
            }
        }

        private void SpringPlant(Crop crop)
        {
            manor.Field.SpringPlant(crop);
        }

        private void AutumnPlant(Crop crop)
        {
            manor.Field.AutumnPlant(crop);
        }

        private void SpringHarvest()
        {
            Crop harvest = manor.Field.SpringHarvest();
            ProcessHarvest(harvest);
        }

        private void AutumnHarvest()
        {
            Crop harvest = manor.Field.AutumnHarvest();
            ProcessHarvest(harvest);
        }

        /// <summary>
        /// Profit is priced on the taxed share of the whole harvest before the serfs' food is taken
        /// out. For 100 units and an OutputPart of 0.3, (int)30.0 = 30 units are priced through
        /// Economics and added to the treasury.
        /// </summary>
        private void ProcessHarvest(Crop harvest)
        {
            Wealth profit = World.ActiveWorld.Economics[harvest] * (int)(harvest.Count * manor.Tax.OutputPart);
            manor.Treasury.AddWealth(profit);
            if (manor.Focused)
            {
                World.ActiveWorld.Message(harvest.Count + " units of " + harvest + " were harvested.");
                World.ActiveWorld.Message("You receive " + profit + " as your part of the harvest.");
            }
            // Anger rises in a straight line from 0 at the default tax to 30 at the maximum tax;
            // at or below the default it is not positive, so mood is left alone. With a default of
            // 0.2, a maximum of 0.5 and a tax of 0.35, anger = (int)(30 * 0.15 / 0.3) = 15.
            int anger = (int)(30 * 
                    (manor.Tax.OutputPart - Tax.DefaultTax.OutputPart) / 
                    (Tax.MaxTax.OutputPart - Tax.DefaultTax.OutputPart));
            if (anger > 0)
            {
                World.ActiveWorld.Message("Serfs are upset by having to give away big part of their harvest.");
                manor.DecreaseMood(anger);
            }

            // Food kept back covers one unit per serf for each month until the next harvest plus
            // two more months, less what the granary already holds, clamped between zero and the
            // harvest size. With 5 months, 10 serfs and 40 stored: (5 + 2) * 10 - 40 = 30 units go
            // to the granary.
            int canBeEaten = (MonthsTillHarvest() + 2) * manor.SerfCount - manor.Granary.FoodCount;
            if (canBeEaten < 0)
            {
                canBeEaten = 0;
            }
            if (canBeEaten > harvest.Count)
            {
                canBeEaten = harvest.Count;
            }
            manor.Granary.DepositFood(canBeEaten);
            harvest.Count -= canBeEaten;

            // Only what is left after feeding is ground, and only when the crop is grindable and
            // something remains; the flour goes to a bakery only when one exists.
            if (manor.Buildings["Mill"] != null)
            {
                if (harvest is IGrindable)
                {
                    if (harvest.Count > 0)
                    {
                        Flour flour = (manor.Buildings["Mill"] as Mill).Grind(harvest);
                        if (manor.Buildings["Bakery"] != null)
                        {
                            (manor.Buildings["Bakery"] as Bakery).Bake(flour);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Mood at or below zero stops the work with a message, a non-Building argument throws, and
        /// a null production ends the month with no penalty and no count.
        /// </summary>
        private void Work(object building)
        {
            if (manor.SerfMood <= 0)
            {
                World.ActiveWorld.Message("Serfs are totally annoyed and refuse to work.");
                return;
            }
            if( !(building is Building))
            {
                throw new Exception("Argument should be of type Building");
            }
            Goods production = (building as Building).Work();
            if (production == null)
            {
                return;
            }
            // At most one mood penalty applies per month, because the checks form an else-if
            // chain. Month indexes below 2 count as winter here: anger starts at 2 and becomes 5
            // for January or 3 for February. Since this branch catches indexes 0 and 1, the Month
            // - 1 lookups further down never use a negative index.
            if ((int)World.ActiveWorld.Date.Month < 2)
            {
                World.ActiveWorld.Message("Serfs are upset with having to work at winter.");
                int anger = 2;
                switch (World.ActiveWorld.Date.Month)
                {
                    case Month.January: 
                        anger = 5; //jan
                        break; 
                    case Month.February:
                        anger = 3; //feb
                        break;
                }
                manor.DecreaseMood(anger);
            }
            else if (timesWorked > 3)
            {
                // timesWorked counts earlier productive work months this year, so this penalty
                // applies from the fifth such month onward.
                World.ActiveWorld.Message("Serfs are upset with having to work too much.");
                manor.DecreaseMood(5);
            }
            else if (actions[(int)World.ActiveWorld.Date.Month - 1].Type == Activity.AutumnHarvesting ||
                     actions[(int)World.ActiveWorld.Date.Month - 1].Type == Activity.SpringHarvesting)
            {
                World.ActiveWorld.Message("Serfs are upset with having to work just after the hard harvest.");
                manor.DecreaseMood(2);
            }
            else if (actions[(int)World.ActiveWorld.Date.Month - 1].Type == Activity.AutumnPlanting ||
                     actions[(int)World.ActiveWorld.Date.Month - 1].Type == Activity.SpringPlanting)
            {
                World.ActiveWorld.Message("Serfs are upset with having to work just after the hard planting.");
                manor.DecreaseMood(2);
            }

            // The output is deposited even when a penalty was applied above.
            manor.Warehouse.Deposit(production);

            if (manor.Focused)
            {
                string message = string.Empty;

                // Picks singular or plural wording from the produced count.
                if (production.Count == 1)
                {
                    message = production.Count + " unit of " + production + " was produced.";
                }
                else
                {
                    message = production.Count + " units of " + production + " were produced.";
                }
                World.ActiveWorld.Message(message);
            }
            // Incremented only after a production has been deposited, so refused or empty work
            // months are not counted.
            timesWorked++;
        }

        /// <summary>
        /// Returns the months until the next harvest of the other crop, or 12 when that cannot be
        /// found. It relies on the current month's action being a harvest, which holds when it is
        /// called from ProcessHarvest during Execute.
        /// </summary>
        private int MonthsTillHarvest()
        {
            int monthsTill = 12;
            switch (actions[(int)World.ActiveWorld.Date.Month].Type)
            {
                case Activity.AutumnHarvesting:
                    if (manor.Field.SpringCrop != null)
                    {
                        // Months from this autumn harvest forward to the spring crop's harvest
                        // month in the same year.
                        monthsTill = (int)manor.Field.SpringCrop.HarvestMonth - (int)World.ActiveWorld.Date.Month;
                    }
                    break;
                // Scans from the current month through December for the autumn planting, with the
                // last match winning, then counts into the next year. With a current index of 7
                // and an autumn harvest month index of 6: 12 - 7 + 6 = 11.
                case Activity.SpringHarvesting:
                    Crop autumnCrop = null;

                    for (Month month = World.ActiveWorld.Date.Month; month <= Month.December; month++)
                    {
                        if (actions[(int)month].Type == Activity.AutumnPlanting)
                        {
                            autumnCrop = actions[(int)month].Argument as Crop;
                        }
                    }
                    if (autumnCrop != null)
                    {
                        monthsTill = 12 - (int)World.ActiveWorld.Date.Month + (int)autumnCrop.HarvestMonth;
                    }
                    break;
            }

            return monthsTill;
        }
    }
}
