/*
 * Abstract base for drawable GUI windows: subclasses draw themselves, close, and may override
 * DestArea.
 */
using System.Drawing;

namespace ELBEFEN {
    public abstract class IGui {
        private Rectangle destArea;

        public abstract void Draw(Graphics g);
        public abstract void Close();

        public virtual Rectangle DestArea {
            get {
                return this.destArea;
            }
        }
    }
}
