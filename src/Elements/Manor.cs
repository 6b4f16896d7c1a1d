/*
 * Models one manor's economy and population: serfs and their mood, knights, treasury, warehouse,
 * granary, taxes and buildings. The constructor seeds starting serfs and materials and subscribes
 * to the active world's month and year events. Each month, OnMonthChanged runs a fixed sequence of
 * random events, but only for the manor owned by the current player. The sequence covers court,
 * raids, leases, feeding, the plan, weather, deaths, arrivals, knights and wages, with messages
 * grouped by PauseMessageTransmit and ResumeMessageTransmit. Buy, Build and EquipKnights check
 * their preconditions and throw before changing anything. Save and Load write and read the same
 * fields in the same order.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;

namespace Elements
{
    public class Manor
    {
        private string       name;
        private Lord         owner;
        private Field        field;
        /// <summary>
        /// Equals the number of lands leased in field; AddSerfs and RemoveSerfs change both
        /// together.
        /// </summary>
        private int          serfCount;
        /// <summary>
        /// Kept within 0..100 by IncreaseMood and DecreaseMood; raids become possible only at 0.
        /// </summary>
        private int          serfMood;
        private int          maxKnights;
        private int          knightCount;
        /// <summary>
        /// The part of knightCount that holds swords, armor and horses; KnightsDefeated removes
        /// only equipped knights.
        /// </summary>
        private int          equippedKnightCount;        
        private LandType     landType;
        /// <summary>
        /// Keyed by building.ToString(), which is how Build rejects a second building with the same
        /// string.
        /// </summary>
        private Hashtable    buildings;
        /// <summary>
        /// Set by Build and cleared at the start of each processed month, which limits building to
        /// once per month.
        /// </summary>
        private bool         builtThisMonth;
        private Granary      granary;
        private Warehouse    warehouse;
        private Church       church;
        private Wealth       treasury;
        private Tax          tax;
        private Plan         plan;

        /// <summary>
        /// name must not be null. The field is created before AddSerfs because AddSerfs leases
        /// lands from it. maxSerfs / 10 is integer division, so 100 gives 10 starting serfs and 9
        /// gives none. Owner is not set here, yet the reputation changes in later methods
        /// dereference it.
        /// </summary>
        public Manor(string name, LandType landType, int maxSerfs, int maxKnights)
        {
            if ( name == null ) throw new ArgumentException("Arguments cannot be null");
            this.name            = name;
            this.landType        = landType;
            this.maxKnights      = maxKnights;
            buildings            = new Hashtable();
            field                = new Field(this, maxSerfs);
            this.AddSerfs(maxSerfs / 10);
            // Initialize warehouse
            warehouse = new Warehouse();
            warehouse.Deposit(new Wood(40));
            warehouse.Deposit(new Stone(40));            
            plan                 = new Plan(this);
            // Initialize treasury
            treasury = Wealth.FromCoins(0, 0, 0);
            // Initialize tax rates
            tax = Elements.Tax.DefaultTax.Copy();
            // Serfs' mood
            serfMood = 50;
            // Initialize other members
            granary  = new Granary();
            church   = new Church();

            // Tie game events
            World.ActiveWorld.MonthChanged += new EventHandler(OnMonthChanged);
            World.ActiveWorld.YearChanged  += new EventHandler(OnYearChanged);
        }        

        /// <summary>
        /// Manor's owner, the lord
        /// </summary>
        public Lord Owner
        {
            get { return this.owner; }
            set { this.owner = value; }
        }        

        /// <summary>
        /// Taxes. Available for getting and setting to adjust the tax rates.
        /// </summary>
        public Tax Tax
        {
            get { return tax; }
            set { tax = value; }
        }

        /// <summary>
        /// Manor's current activity. For the compatibility only.
        /// </summary>
        public Activity Activity
        {
            get { return Activity.None; }
        }
        
        /// <summary>
        /// Granary.
        /// </summary>
        public Granary Granary
        {
            get { return granary; }
        }

        /// <summary>
        /// Current serfs count.
        /// </summary>
        public int SerfCount
        {
            get { return serfCount; }
        }

        /// <summary>
        /// Serfs' mood.
        /// </summary>
        public int SerfMood
        {
            get { return serfMood; }
        }

        /// <summary>
        /// Same as SerfCount.
        /// </summary>
        public int OccupiedLands
        {
            get
            {
                return serfCount;
            }
        }

        /// <summary>
        /// Number of free lands.
        /// </summary>
        public int FreeLands
        {
            get
            {
                return field.FreeLands;
            }
        }
        
        /// <summary>
        /// Total number of lands in the field.
        /// </summary>
        public int TotalLands
        {
            get
            {
                return field.TotalLands;
            }
        }

        /// <summary>
        /// Lord's treasury.
        /// </summary>
        public Wealth Treasury
        {
            get { return treasury; }
        }

        /// <summary>
        /// Runs for every manor, unlike OnMonthChanged, which skips manors the player does not own.
        /// </summary>
        public void OnYearChanged(object sender, EventArgs args)
        {
            // Re-generate plan
            plan.Generate(true);
        }

        /// <summary>
        /// Event handler. Manor events such as court, arrivals, deaths etc. are raised here.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void OnMonthChanged(object sender, EventArgs args)
        {
            // Manors not owned by the current player are skipped entirely, including the
            // builtThisMonth reset.
            if ( !this.Focused ) return;
            // Clear the bit about building
            builtThisMonth = false;

            // Court            
            int count;            
            // The court chance grows with occupancy: 50 serfs on 100 lands give 0.1 * 50 / 100 =
            // 0.05.
            if ( World.ActiveWorld.GenerateEvent(0.1f * serfCount / this.TotalLands) )
            {
                if ( this.Focused ) World.ActiveWorld.PauseMessageTransmit();
                Court();
                if ( this.Focused ) World.ActiveWorld.ResumeMessageTransmit();
            }

            // Raid
            if ( serfMood <= 0 )
            {
                // Mood never drops below 0, so raids happen only at exactly 0, and then with
                // chance 0.2 per month.
                if ( World.ActiveWorld.GenerateEvent(0.2f) )
                {
                    if ( this.Focused ) World.ActiveWorld.PauseMessageTransmit();
                    Raid();
                    if ( this.Focused ) World.ActiveWorld.ResumeMessageTransmit();
                }
            }

            // Serfs lease
            count = World.ActiveWorld.GenerateEvents(serfCount * .05f / this.TotalLands);
            // count comes from GenerateEvents at rate serfCount * 0.05 / TotalLands, and
            // SerfsLease may still lower it.
            if ( count > 0 )
            {
                if ( this.Focused ) World.ActiveWorld.PauseMessageTransmit();
                SerfsLease(count);
                if ( this.Focused ) World.ActiveWorld.ResumeMessageTransmit();
            }

            // FeedSerfs gets its own paused message group. The Resume followed at once by Pause
            // closes that group and opens the next one for the plan and weather steps.
            if ( Focused ) World.ActiveWorld.PauseMessageTransmit();

            // Feed serfs
            FeedSerfs();

            if ( Focused )
            {
                World.ActiveWorld.ResumeMessageTransmit();
                World.ActiveWorld.PauseMessageTransmit();
            }

            // Activate plan
            plan.Execute();
            // Now check weather
            field.CheckWeather();            

            // Serfs death
            count = World.ActiveWorld.GenerateEvents(serfCount * .2f / this.TotalLands);
            // Deaths are rated at serfCount * 0.2 / TotalLands. Arrivals are rated at FreeLands /
            // TotalLands, which falls to 0 when the field is full.
            if ( count > 0 )
            {
                SerfsDeath(count);
            }

            // Serfs arrival
            count = World.ActiveWorld.GenerateEvents((float)this.FreeLands / this.TotalLands);
            if ( count > 0 )
            {
                SerfsArrival(count);
            }

            // Knights arrival
            if ( Focused ) World.ActiveWorld.PauseMessageTransmit();
            // Knight rate is (vacancies - 1) * (SecularReputation + 100) * 0.005 / maxKnights.
            // With 10 places, no knights and reputation 0, this gives 9 * 100 * 0.005 / 10 = 0.45.
            // The maxKnights test also keeps the division from running with 0.
            if ( maxKnights > 0 )
                count = World.ActiveWorld.GenerateEvents((maxKnights - knightCount - 1.0f) * (owner.SecularReputation + 100.0f) * .005f / maxKnights);
            else
                count = 0;
            if ( count > 0 )
            {
                KnightsArrival(count);
            }

            if ( Focused )
            {
                World.ActiveWorld.ResumeMessageTransmit();
                World.ActiveWorld.PauseMessageTransmit();
            }

            // Meet wages for knights
            if ( knightCount > 0 )
            {
                // Wages are due every processed month while any knight is held, equipped or not.
                PayKnights();
            }

            if ( Focused ) World.ActiveWorld.ResumeMessageTransmit();
        }        
        
        /// <summary>
        /// Losses come from equipped knights and reduce both counts; a count larger than
        /// equippedKnightCount changes nothing.
        /// </summary>
        public void KnightsDefeated(int count)
        {
            if ( count <= equippedKnightCount )
            {
                knightCount         -= count;
                equippedKnightCount -= count;
            }
        }

        /// <summary>
        /// Each knight costs FromCoins(1, 0, 0). If the total exceeds the treasury, the treasury
        /// amount is paid instead and secular reputation drops by 2. Some equipped knights may also
        /// sell their equipment, up to equippedKnightCount; they stay in knightCount but no longer
        /// count as equipped.
        /// </summary>
        private void PayKnights()
        {
            Wealth wages = knightCount * Wealth.FromCoins(1, 0, 0);
            if ( wages > treasury )
            {
                World.ActiveWorld.Message("You don't possess enough wealth to pay all the knights.");
                // Check if any knight wants to sell his equipment
                int count = System.Math.Min(equippedKnightCount, World.ActiveWorld.GenerateEvents(knightCount * .6f / maxKnights));
                if ( count > 0 )
                {
                    string message;
                    if ( count == 1 ) message = "One of your knights has sold his equipment.";
                    else message = count + " of your knights have sold their equipment.";
                    World.ActiveWorld.Message(message);
                    equippedKnightCount -= count;
                }
                wages = treasury;

                // Raise anger of our fellows
                owner.DecreaseSecularReputation(2);
            }
            else
            {
                World.ActiveWorld.Message("You have paid " + wages + " to your knights.");
            }
            treasury.SubstractWealth(wages);
        }

        /// <summary>
        /// Host a feast for the notables.
        /// </summary>
        public void Feast()
        {
            // First remove supply of wine
            this.Warehouse.Withdraw(new Wine(serfCount));
            // Increase serfs mood
            this.IncreaseMood(10);
        }

        /// <summary>
        /// The count is capped at the vacant places. Only the player is asked: a reply of 1, the
        /// "No" option, rejects the whole group, and a manor out of focus accepts automatically.
        /// </summary>
        private void KnightsArrival(int number)
        {
            // Adjust for number of vacant places
            number = System.Math.Min(this.maxKnights - this.knightCount, number);

            bool accepted = true;
            if ( Focused )
            {
                string message;
                if ( number == 1 )
                    message = "A knight wants to become your vassal. Are you going to accept him?";
                else
                    message = number + " knights want to become your vassals. Are you going to accept them?";
                if ( World.ActiveWorld.Message(message, "Yes", "No") == 1 ) accepted = false;
            }

            if ( accepted )
            {
                knightCount += number;
            }
        }

        /// <summary>
        /// Capped at FreeLands so serfs never outnumber the lands, and the newcomers lease lands
        /// through AddSerfs.
        /// </summary>
        private void SerfsArrival(int number)
        {
            // Adjust for number of free lands
            number = System.Math.Min(this.FreeLands, number);

            if ( Focused )
            {
                string message;
                if ( number == 1 )
                    message = "A serf has joined the village.";
                else
                    message = number + " serfs have joined the village.";

                World.ActiveWorld.Message(message);
            }
            
            this.AddSerfs(number);
        }

        /// <summary>
        /// serfCount is not reduced here; successors take over and pay TenantChange per death into
        /// the treasury. The count is capped at serfCount - 1. If TenantChange is above the
        /// default, mood drops by 5 times its position between the default and maximum coins. For
        /// example, default 2, maximum 10 and rate 6 give 5 * 4 / 8 = 2.5, truncated to 2.
        /// </summary>
        private void SerfsDeath(int number)
        {
            number = System.Math.Min(this.serfCount - 1, number);
            Wealth received = tax.TenantChange * number;
            if ( Focused )
            {
                string message;
                if ( number == 1 )
                    message = "A serf has expired" +
                              "\nYou received the total tax of " + received + " from his successors.";
                else
                    message = number + " serfs have expired" +
                              "\nYou received the total tax of " + received + " from their successors.";
                World.ActiveWorld.Message(message);
            }
            // and transfer money to lord's treasury
            treasury.AddWealth(received);

            // If the tax is above average then serfs are upset
            if ( tax.TenantChange > Elements.Tax.DefaultTax.TenantChange )
            {
                int mood = (int)(5f * (tax.TenantChange.Coins - Elements.Tax.DefaultTax.TenantChange.Coins) / (Elements.Tax.MaxTax.TenantChange.Coins - Elements.Tax.DefaultTax.TenantChange.Coins));
                World.ActiveWorld.Message("Serfs are upset by high taxes on tenure succession.");
                DecreaseMood(mood);
            }
        }

        /// <summary>
        /// Capped at serfCount - 1. A reply of 0 ("Yes") adds one leasingPrice for the whole group,
        /// not per serf, and frees their lands. Any other reply costs 5 mood.
        /// </summary>
        private void SerfsLease(int number)
        {
            number = System.Math.Min(serfCount - 1, number);
            // Let's set the leasing price very low so you can free your serfs
            Wealth leasingPrice = Wealth.FromCoins(1, 0, 0);
            if ( World.ActiveWorld.Message(
                ( (number == 1) ?
                  "A serf want to buy his freedom for " + leasingPrice + "\nDo you want to release him?" :
                  number + " serfs want to buy their freedom for " + leasingPrice + "\nDo you want to release them?" ), "Yes", "No" ) == 0 )
            {
                treasury.AddWealth(leasingPrice);
                RemoveSerfs(number);
            }
            else
            {
                this.DecreaseMood(5);
            }
        }

        /// <summary>
        /// Every court collects CourtCharge. A charge above the default costs mood, scaled like
        /// SerfsDeath but with factor 10, so halfway between default and maximum costs 5.
        /// </summary>
        private void Court()
        {            
            World.ActiveWorld.Message("A serf came to you seeking for justice.");
            // A little money for ruling:)
            treasury.AddWealth(tax.CourtCharge);
            World.ActiveWorld.Message("You have collected " + tax.CourtCharge + " of court charges.");
            if ( tax.CourtCharge > Elements.Tax.DefaultTax.CourtCharge )
            {
                int mood = (int)(10f * (tax.CourtCharge.Coins - Elements.Tax.DefaultTax.CourtCharge.Coins) / (Elements.Tax.MaxTax.CourtCharge.Coins - Elements.Tax.DefaultTax.CourtCharge.Coins));
                World.ActiveWorld.Message("Serfs are upset by high court charges.");
                DecreaseMood(mood);
            }
        }

        /// <summary>
        /// Mood is capped at 100 after adding; the message reports the requested change, not the
        /// amount actually applied.
        /// </summary>
        public void IncreaseMood(int mood)
        {
            if ( Focused ) World.ActiveWorld.Message("Serfs' mood increases by " + mood);
            serfMood += mood;
            if ( serfMood > 100 ) serfMood = 100;
        }

        /// <summary>
        /// Mood is floored at 0 after subtracting; the message again reports the requested amount.
        /// </summary>
        public void DecreaseMood(int mood)
        {
            if ( Focused ) World.ActiveWorld.Message("Serfs' mood decreases by " + mood);
            serfMood -= mood;
            if ( serfMood < 0 ) serfMood = 0;
        }

        /// <summary>
        /// Each serf eats one food unit. On a shortfall the granary is emptied first and the
        /// missing units are priced at Economics["Peas"] each; 30 serfs with 12 units leave 18 to
        /// buy. Buying with enough money pays that price and raises both reputations by 2.
        /// Refusing, or lacking the money, leads to Starve.
        /// </summary>
        public void FeedSerfs()
        {
            int serfs = serfCount;
            if ( granary.FoodCount >= serfs )
            {
                // No problem
                granary.WithdrawFood(serfs);
                return;
            }

            // Otherwise purchase needed peas (one serf - one pea weight counts)
            serfs -= granary.FoodCount;

            // Withdraw remains from the granary
            granary.WithdrawFood(granary.FoodCount);

            // Purchase the food
            Wealth value = serfs * World.ActiveWorld.Economics["Peas"];

            // Check if the lord has enough money to buy the food
            if ( World.ActiveWorld.Message("Food reserves have ran low!\n" + value + " are needed to support the serfs\nDo you want to purchase the food?", "Yes", "No") == 0 )
            {
                if ( treasury < value )
                {
                    World.ActiveWorld.Message("You don't possess enough wealth.");
                    // Starve
                    Starve();
                    return;
                }
                // Substract and proceed
                treasury.SubstractWealth(value);
                // Raise fame
                owner.IncreaseSecularReputation(2);
                owner.IncreaseClericalReputation(2);
            }
            else
            {
                Starve();
            }
        }

        /// <summary>
        /// Losses start at 5 secular and 5 clerical. Starved serfs are capped at serfCount - 1, and
        /// each one adds 5 secular loss, 8 clerical loss and 5 mood loss and frees a land. Two
        /// deaths give losses of 15 and 21 and a mood drop of 10.
        /// </summary>
        private void Starve()
        {
            // Lower reputation
            int secularLoss = 5; // Secular reputation loss
            int clericalLoss = 5; // Cleric reputation loss

            // Some serfs would starve to death
            int starved = System.Math.Min(serfCount - 1, World.ActiveWorld.GenerateEvents(this.serfCount * .2f / this.TotalLands));

            if ( starved > 0 )
            {
                World.ActiveWorld.Message(( (starved == 1) ? "A serf has starved to death\n" : starved + " serfs have starved to death." ));
                secularLoss += 5 * starved;
                clericalLoss += 8 * starved;

                int mood = 5 * starved;
                DecreaseMood(mood);
                RemoveSerfs(starved);
            }
            // Hit reputation
            owner.DecreaseSecularReputation(secularLoss);
            owner.DecreaseClericalReputation(clericalLoss);
        }

        /// <summary>
        /// Half the time, half the treasury of World.ActiveWorld.ActiveManor is taken if that
        /// amount exceeds Wealth.Empty. Otherwise each warehouse goods entry loses a random
        /// GenerateValue(0, Count) units, applied only when the draw is above 1.
        /// </summary>
        public void Raid()
        {
            // First decide where the serfs will get more harm - flip a coin;)
            if ( World.ActiveWorld.GenerateEvent(.5f) )
            {
                Wealth lost = World.ActiveWorld.ActiveManor.Treasury * .5f;
                if ( lost > Wealth.Empty )
                {
                    World.ActiveWorld.ActiveManor.Treasury.SubstractWealth(lost);
                    World.ActiveWorld.Message("Out of annoyment, serfs raided your treasury and took " + lost);
                }
            }
            else
            {
                World.ActiveWorld.Message("Out of annoyment, serfs raided your warehouse.");
                // Remove some goods
                foreach ( Goods g in warehouse.Goods.Values )
                {
                    int count = World.ActiveWorld.GenerateValue(0, g.Count);
                    if ( count > 1 )
                    {
                        g.Count -= count;
                        World.ActiveWorld.Message(count + " units of " + g + " were lost.");
                    }
                }
            }

        }

        /// <summary>
        /// No bound is checked here; callers such as SerfsArrival cap the count first.
        /// </summary>
        public void AddSerfs(int count)
        {
            serfCount += count;
            field.LeaseLands(count);
        }

        public void RemoveSerfs(int count)
        {
            serfCount -= count;
            field.RecallLands(count);
        }

        /// <summary>
        /// The price is Economics[goods] times goods.Count, and a price above the treasury throws
        /// before anything changes.
        /// </summary>
        public void Buy(Goods goods)
        {
            if ( goods == null ) throw new Exception("Argument cannot be null");
            Wealth value = World.ActiveWorld.Economics[goods] * goods.Count;
            // Check for wealth
            if ( value > treasury ) throw new Exception("Not enough money to buy goods.");
            // Substract money and add goods to the warehouse
            treasury.SubstractWealth(value);
            warehouse.Deposit(goods);
        }

        /// <summary>
        /// A sale under 10 units costs 10 secular reputation; when focused, the message and penalty
        /// form one paused block.
        /// </summary>
        public void Sell(Goods goods)
        {
            if ( goods == null ) throw new Exception("Argument cannot be null");
            Wealth value = World.ActiveWorld.Economics[goods] * goods.Count;
            // Withdraw from warehouse and add to the treasury            
            warehouse.Withdraw(goods);
            treasury.AddWealth(value);
            // Cause antipathy of the neighboring barons
            if ( goods.Count < 10 )
            {
                if ( Focused )
                {
                    World.ActiveWorld.PauseMessageTransmit();
                    World.ActiveWorld.Message("Your retail trade caused resentment of the neighboring nobles.");
                    owner.DecreaseSecularReputation(10);
                    World.ActiveWorld.ResumeMessageTransmit();
                }
                else
                {
                    owner.DecreaseSecularReputation(10);
                }
            }
        }

        /// <summary>
        /// Equip specified number of knights available.
        /// </summary>
        /// <param name="count">Number of knights to equip.</param>
        public void EquipKnights(int count)
        {
            // Each knight needs one sword, one armor and one horse, and only knights not yet
            // equipped count. Both checks throw before any withdrawal.
            if ( count > this.knightCount - this.equippedKnightCount )
                throw new Exception("Not enough knights to equip.");
            if ( warehouse.Count("Swords") < count || warehouse.Count("Armor") < count ||
                warehouse.Count("Horses") < count ) throw new Exception("Not enough equipment.");
            // Withdraw supply
            warehouse.Withdraw(new Swords(count));
            warehouse.Withdraw(new Armor(count));
            warehouse.Withdraw(new Horses(count));
            equippedKnightCount += count;
        }

        /// <summary>
        /// Create a building. An already built building is rejected.
        /// </summary>
        /// <param name="building"></param>
        public void Build(Building building)
        {
            // All six checks run before anything is withdrawn, so a rejected build leaves stock,
            // treasury and buildings unchanged. Requirement is tested as flags: None means no
            // requirement; otherwise at least one required bit must be set in landType.
            if ( building == null ) throw new Exception("Argument cannot be null");
            if ( building.Requirement != LandType.None && ( ( building.Requirement & landType ) == 0 ) ) throw new Exception(building.Requirement + " is required to build " + building);
            if ( warehouse.Count("Stone") < building.RequiredStone || warehouse.Count("Wood") < building.RequiredWood ) throw new Exception("You don't have enough materials.");
            if ( treasury < World.ActiveWorld.Economics[building] ) throw new Exception("You don't have enough money.");
            if ( buildings[building.ToString()] != null ) throw new Exception("This building is already built.");
            if ( builtThisMonth == true ) throw new Exception("Cannot build twice a month.");

            // Proceed
            warehouse.Withdraw(new Stone(building.RequiredStone));
            warehouse.Withdraw(new Wood(building.RequiredWood));
            treasury.SubstractWealth(World.ActiveWorld.Economics[building]);
            // The duplicate check above looks up this key. builtThisMonth then blocks further
            // builds until the next processed month.
            buildings[building.ToString()] = building;
            builtThisMonth = true;
            World.ActiveWorld.ForceMessage("Building has been completed.");            
        }

        // Serialization
        public void Save(BinaryWriter writer)
        {            
            // Field order must match Load exactly. Each building writes its key, then its type
            // name, then its own data.
            owner.Save(writer);
            writer.Write(name);
            writer.Write(serfCount);
            writer.Write(serfMood);
            treasury.Save(writer);
            writer.Write(maxKnights);
            writer.Write(knightCount);
            writer.Write(equippedKnightCount);
            writer.Write((int)landType);
            tax.Save(writer);
            plan.Save(writer);
            field.Save(writer);
            warehouse.Save(writer);
            granary.Save(writer);
            church.Save(writer);
            writer.Write(builtThisMonth);
            writer.Write(buildings.Keys.Count);
            foreach ( string s in buildings.Keys )
            {
                writer.Write(s);
                writer.Write((buildings[s] as Building).GetType().ToString());
                (buildings[s] as Building).Save(writer);
            }
        }

        /// <summary>
        /// Reads fields in Save's order into the existing owner, treasury, tax, plan, field,
        /// warehouse, granary and church objects rather than replacing them. Owner must therefore
        /// be assigned beforehand; the others already exist from the constructor.
        /// </summary>
        public void Load(BinaryReader reader)
        {            
            owner.Load(reader);
            name                    = reader.ReadString();
            serfCount               = reader.ReadInt32();
            serfMood                = reader.ReadInt32();
            treasury.Load(reader);            
            maxKnights              = reader.ReadInt32();
            knightCount             = reader.ReadInt32();
            equippedKnightCount     = reader.ReadInt32();
            landType                = (LandType)reader.ReadInt32();
            tax.Load(reader);
            plan.Load(reader);
            field.Load(reader);
            warehouse.Load(reader);
            granary.Load(reader);
            church.Load(reader);
            builtThisMonth          = reader.ReadBoolean();
            buildings.Clear();
            int count = reader.ReadInt32();
            for ( int i = 0; i < count; i++ )
            {
                string key       = reader.ReadString();
                string className = reader.ReadString();
                // Each building is rebuilt by reflection from its saved type name in the executing
                // assembly, with this manor as the only constructor argument, and then loads its
                // own data.
                Building b       = (Building)Assembly.GetExecutingAssembly().CreateInstance(className, false, BindingFlags.CreateInstance, null, new object[]{this}, null, null);
                b.Load(reader);
                buildings[key]   = b;
            }
        }

        public string Name
        {
            get { return name; }
        }

        public bool Focused
        {
            // True when the world's current Player is this manor's owner; most messages and
            // prompts here depend on it.
            get { return ( World.ActiveWorld.Player == owner ); }
        }

        public Field Field
        {
            get { return field; }
        }

        public LandType Land
        {
            get { return landType; }
        }

        public Hashtable Buildings
        {
            get { return buildings; }
        }

        public bool BuiltThisMonth
        {
            get { return builtThisMonth; }
        }

        public Warehouse Warehouse
        {
            get { return warehouse; }
        }

        public int MaxKnights
        {
            get { return maxKnights; }
        }

        public int KnightCount
        {
            get { return knightCount; }
        }

        public int EquippedKnightCount
        {
            get { return equippedKnightCount; }
        }
    }
}
