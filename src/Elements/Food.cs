/*
 * Defines countable goods and a crop hierarchy. Goods stores a count and serializes it as one
 * 32-bit integer. Crop adds virtual growing properties that default to zero or January, and each
 * concrete crop overrides them with fixed values. Wheat and Barley also implement IGrindable.
 */
using System.IO;

namespace Elements
{
    public class Goods
    {
        /// <summary>
        /// Nothing checks the value: any int, including a negative one, is accepted by the
        /// constructor and setter.
        /// </summary>
        private int count;
        public Goods() { }
        public Goods(int count)
        {
            this.count = count;
        }
        /// <summary>
        /// Returns the runtime class name, so a Peas instance prints as Peas.
        /// </summary>
        public override string ToString() { return GetType().Name; }
        public int Count
        {
            get { return count; }
            set { count = value; }
        }

        #region File Management
        /// <summary>
        /// Writes the count as a 4-byte integer; Load reads exactly those 4 bytes back, so it must
        /// be called at the matching position in the stream.
        /// </summary>
        public void Save(BinaryWriter writer)
        {
            writer.Write(count);
        }
        public void Load(BinaryReader reader)
        {
            count = reader.ReadInt32();
        }
        #endregion
    }

    //Don't instantiate for the lowest level class
    public class Crop : Goods
    {
        //Return how much a harvest is worth in natural currency
        public virtual int Harvest { get { return 0; } }
        //Coldest temperature in Celsius that the crop can survive
        public virtual int LowestTemperature { get { return 0; } }
        //Highest temperature in Celsius that the crop can tolerate the heat
        public virtual int HighestTemperature { get { return 0; } }
        //The month to plant the crop
        public virtual Month PlantMonth { get { return Month.January; } }
        //The month to harvest the crop
        public virtual Month HarvestMonth { get { return Month.January; } }
    }

    /// <summary>
    /// Each crop's values are constants and do not depend on Count.
    /// </summary>
    public class Peas : Crop
    {
        public Peas() { }
        public override int Harvest { get { return 18; } }
        public override int LowestTemperature { get { return 13; } }
        public override int HighestTemperature { get { return 23; } }
        public override Month PlantMonth { get { return Month.March; } }
        public override Month HarvestMonth { get { return Month.July; } }
    }

    /// <summary>
    /// Wheat's LowestTemperature of -3 is the only negative one among these crops.
    /// </summary>
    public class Wheat : Crop, IGrindable
    {
        public Wheat() { }
        public override int Harvest { get { return 18; } }
        public override int LowestTemperature { get { return -3; } }
        public override int HighestTemperature { get { return 20; } }
        public override Month PlantMonth { get { return Month.October; } }
        public override Month HarvestMonth { get { return Month.June; } }
    }
    public class Barley : Crop, IGrindable
    {
        public Barley() { }
        public override int Harvest { get { return 28; } }
        public override int LowestTemperature { get { return 0; } }
        public override int HighestTemperature { get { return 15; } }
        public override Month PlantMonth { get { return Month.September; } }
        public override Month HarvestMonth { get { return Month.June; } }
    }
    public class Oats : Crop
    {
        public Oats() { }
        public override int Harvest { get { return 24; } }
        public override int LowestTemperature { get { return 12; } }
        public override int HighestTemperature { get { return 22; } }
        public override Month PlantMonth { get { return Month.April; } }
        public override Month HarvestMonth { get { return Month.August; } }
    }
}
