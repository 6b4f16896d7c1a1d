/*
 * A fixed grid of booleans kept as one flat BitArray, with copying AND and OR operations and
 * clearing in place.
 */
using System.Collections;

namespace Battle
{
  public class BitPlane
  {
    private BitArray bitArray;
    
    private int width;
    
    private int height;
    
    public int Width
    {
      get{return width;}
    }

    public int Height
    {
      get{return height;}
    }
    
    /// <summary>
    /// Cells are stored row by row at y * width + x, so in a plane of width 4 the cell (1, 2) is
    /// bit 9.
    /// </summary>
    public bool this[int xIndex, int yIndex]
    {
      get
      {
        return bitArray.Get(yIndex * width + xIndex);
      }
      set
      {
        bitArray.Set(yIndex * width + xIndex, value);
      }
    }

    public BitPlane(int width, int height)
    {
      this.width = width;
      this.height = height;
      bitArray = new BitArray(width * height);
    }
    
    /// <summary>
    /// Returns a new plane and leaves this one unchanged; BitArray.And throws if the two planes
    /// hold different numbers of bits.
    /// </summary>
    public BitPlane And(BitPlane bitPlane)
    {
      BitPlane result = Copy();
      result.bitArray.And(bitPlane.bitArray);
      return result;
    }
    
    /// <summary>
    /// Like And, this works on a copy, so neither operand changes.
    /// </summary>
    public BitPlane Or(BitPlane bitPlane)
    {
      BitPlane result = Copy();
      result.bitArray.Or(bitPlane.bitArray);
      return result;
    }
    
    public BitPlane(int size) : this(size, size)
    {
    }
    
    
    public BitPlane Copy()
    {
      BitPlane result = new BitPlane(width, height);
      result.bitArray = bitArray.Clone() as BitArray;
      return result;
    }
    
    /// <summary>
    /// XOR of the array with itself sets every bit to false without allocating a new array.
    /// </summary>
    public void Clear()
    {
      bitArray.Xor(bitArray);
    }
  }
}
