/*
 * A church type with no state; its save and load methods neither write nor read data.
 */
using System.Windows.Forms;
using System.IO;

namespace Elements
{
	public class Church
	{
        #region File Management

        public void Save(BinaryWriter writer)
        {
        }

        public void Load(BinaryReader reader)
        {
        }

        #endregion

		public Church()
		{
			
		}

	}
}
