/*
 * A three-component float vector used for the terrain normals. The * operator is the cross
 * product, + adds componentwise, and Normalize scales the vector to unit length in place.
 */
using System;
using System.Windows.Forms;

namespace Battle
{
    /// <summary>
    /// Represents a vector.
    /// </summary>
    public struct Vector
    {
        private float x;
        private float y;
        private float z;

        public Vector(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float X
        {
            get { return x; }
            set { x = value; }
        }

        public float Y
        {
            get { return y; }
            set { y = value; }
        }

        public float Z
        {
            get { return z; }
            set { z = value; }
        }

        /// <summary>
        /// Calculates the cross product of two vectors.
        /// </summary>
        public static Vector operator *(Vector vector1, Vector vector2)
        {
            // Follows the right-hand rule. For example, (1,0,0) * (0,1,0) gives (0,0,1), and
            // swapping the operands flips the sign.
            return new Vector(vector1.y*vector2.z - vector1.z*vector2.y,
                              vector1.z*vector2.x - vector1.x*vector2.z,
                              vector1.x*vector2.y - vector1.y*vector2.x);
        }

        /// <summary>
        /// Adds two vectors.
        /// </summary>
        public static Vector operator +(Vector vector1, Vector vector2)
        {
            return new Vector(vector1.x + vector2.x, vector1.y + vector2.y, vector1.z + vector2.z);
        }

        /// <summary>
        /// Normalizes the vector.
        /// </summary>
        public Vector Normalize()
        {
            // Changes this instance and returns a copy of the result. A zero-length vector yields
            // NaN components.
            float length = (float) Math.Sqrt(x*x + y*y + z*z);
            x /= length;
            y /= length;
            z /= length;
            return this;
        }
    }
}
