/*
 * Holds an immutable castle name; the constructor rejects null with ArgumentException, so Name is
 * never null.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace Elements
{
    public class Castle
    {
        private string name;

        public Castle(string name)
        {
            if(name == null)
                throw new ArgumentException("Argument cannot be null");

            this.name = name;
        }

        public string Name { get { return name; } }
    }
}
