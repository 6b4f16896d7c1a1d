/*
 * Holds a province name fixed at construction; a null name throws ArgumentException, so Name never
 * returns null.
 */
using System;

namespace Elements
{
    public class Province
    {
        private string name;
        public Province(string name)
        {
            if (name == null)
            {
                throw new ArgumentException("Argument cannot be null");
            }
            this.name = name;
        }

        public string Name
        {
            get
            {
                return name;
            }
        }
    }
}
