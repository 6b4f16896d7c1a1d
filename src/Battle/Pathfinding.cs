/*
 * Supports grid path search with two types. RoutingPoint records a cell, the cost so far, an
 * estimate of the rest and the point it came from. Heap is a min-priority queue of RoutingPoints
 * ordered by that sum. Following the LastPoint links back from any popped point yields its route.
 */
using System;
using System.Drawing;

namespace Battle
{
  public class RoutingPoint
  {
    private Point position;
    private float weight;
    private float heuristic;
    private RoutingPoint lastPoint;
    
    public RoutingPoint(int x, int y, float weight, Point destination, RoutingPoint last)
    {
      position = new Point(x, y);
      this.weight = weight;
      lastPoint = last;

      float dx = x - destination.X;
      float dy = y - destination.Y;

      // The estimate is the straight-line distance in cells, so the point (0, 0) aimed at (3, 4)
      // gets 5.
      heuristic = (float)Math.Sqrt(dx * dx + dy * dy);
    }

    public Point Position
    {
      get{return position;}
    }

    public float Weight
    {
      get{return weight;}
    }
    
    public float Heuristic
    {
      get{return heuristic;}
    }

    /// <summary>
    /// The heap orders points by this sum, so the lowest combined cost is popped first.
    /// </summary>
    public float Value
    {
      get{return weight + heuristic;}
    }
    
    public RoutingPoint LastPoint
    {
      get{return lastPoint;}
    }
  }
  
  /// <summary>
  /// A binary min-heap stored with 1-based positions: position i lives in elements[i - 1], and its
  /// children are 2i and 2i + 1.
  /// </summary>
  public class Heap
  {
    RoutingPoint[] elements;
    
    int count;
    
    public Heap()
    {
      elements = new RoutingPoint[1000];
      count = 0;
    }
    
    public void Insert(RoutingPoint point)
    {
      // When the array is full it grows by 100 slots and the existing entries are copied over.
      if(count == elements.Length)
      {
        int newSize = elements.Length + 100;
        RoutingPoint[] newArray = new RoutingPoint[newSize];
        elements.CopyTo(newArray, 0);
        elements = newArray;
      }

      count++;
      
      int parent, child = count;


      // Sifts up: each parent with a larger Value is moved down into the gap until the new point's
      // slot is found.
      for(parent = child / 2; child > 1 && elements[parent - 1].Value > point.Value; child = parent, parent = child / 2)
      {
        elements[child - 1] = elements[parent - 1];
      }
      elements[child - 1] = point;
    }
    
    public RoutingPoint GetMin()
    {
      // An empty heap yields null rather than throwing.
      if(count == 0) return null;

      RoutingPoint min = elements[0];
      // The last element fills the root, and the loop then sifts it down to restore heap order.
      elements[0] = elements[count - 1];

      count--;
      
      int i = 1, small, left, right;
      while(true)
      {
        small = i;
        left = 2 * i;
        right = 2 * i + 1;
        
        // Both children exist, so the smaller of the three values wins. With only a left child,
        // just that child is compared.
        if(right <= count)
        {
          if(elements[right - 1].Value < elements[i - 1].Value)
          {
            small = right;
          }

          if(elements[left - 1].Value < elements[small - 1].Value)
          {
            small = left;
          }
        }
        else if(left <= count)
        {
          if(elements[left - 1].Value < elements[i - 1].Value)
          {
            small = left;
          }
        }
        
        if(small == i) break;

        RoutingPoint temp = elements[i - 1];
        elements[i - 1] = elements[small - 1];
        elements[small - 1] = temp;
        i = small;
      }

      return min;
    }
    
    /// <summary>
    /// Only the count is reset, and entries beyond it are ignored from then on.
    /// </summary>
    public void Clear()
    {
      count = 0;
    }
    
    public int Count
    {
      get{return count;}
    }
  }
}
