/*
 * Keeps stock in a Hashtable keyed by name, each value a Goods object whose Count is the amount
 * held. Deposit and Withdraw find the entry by the incoming item's ToString(), so that string must
 * equal a key. Save and Load share one binary layout, and Load replaces every entry, including the
 * seven seeded by the constructor.
 */
using System;
using System.Reflection;
using System.IO;
using System.Collections;

namespace Elements
{
    public class Warehouse
    {
        Hashtable goods;
        public Warehouse()
        {
            goods = new Hashtable();
            goods["Wine"] = new Wine();
            goods["Ore"] = new Ore();
            goods["Stone"] = new Stone();
            goods["Wood"] = new Wood();
            goods["Swords"] = new Swords();
            goods["Armor"] = new Armor();
            goods["Horses"] = new Horses();
        }
        public void Deposit(Goods item)
        {
            if (goods[item.ToString()] == null)
                throw new Exception("Warehouse doesn't contain " + item.ToString());
            ((Goods)goods[item.ToString()]).Count += item.Count;
        }
        public int Count(string item)
        {
            if (goods[item] == null)
                throw new Exception("Warehouse doesn't contain " + item);
            return ((Goods)goods[item]).Count;
        }
        public int Count(Goods item)
        {
            return Count(item.ToString());
        }
        public void Withdraw(Goods item)
        {
            if (goods[item.ToString()] == null)
                throw new Exception("Warehouse doesn't contain " + item.ToString());
            // Checked before subtracting, so a withdrawal never takes a count below zero: with 5
            // stored, withdrawing 7 throws and leaves 5.
            if (item.Count > ((Goods)goods[item.ToString()]).Count)
                throw new Exception("Not enough goods to withdraw");
            ((Goods)goods[item.ToString()]).Count -= item.Count;
        }
        public void Save(System.IO.BinaryWriter writer)
        {
            writer.Write(goods.Keys.Count);
            foreach (string key in goods.Keys)
            {
                writer.Write(key);
                // Each entry is written as key, full type name, then the object's own data, and
                // Load reads them back in that order.
                writer.Write(((Goods)(goods[key])).GetType().ToString());
                ((Goods)(goods[key])).Save(writer);
            }
        }
        public void Load(BinaryReader reader)
        {
            goods.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string goodName = reader.ReadString();
                string goodType = reader.ReadString();
                // The type name is looked up only in the executing assembly.
                Goods good = (Goods)Assembly.GetExecutingAssembly().CreateInstance(goodType);
                good.Load(reader);
                goods[goodName] = good;
            }
        }
        /// <summary>
        /// Returns the live table, so changes made through it alter the stock itself.
        /// </summary>
        public Hashtable Goods
        {
            get { return goods; }
        }
    }
}
