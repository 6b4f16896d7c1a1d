/*
 * Holds a square height map, a plane of obstacle cells and the search state for finding routes
 * across the map. FindPath is a best-first search that reuses one heap and one closed plane across
 * calls and resets both at the start of each call. Step costs grow with distance and with
 * climbing, and the search gives up after a bounded number of steps.
 */
using System;
using System.Drawing;
using System.Collections;

namespace Battle
{
  public class Terrain
  {
    private float[,] heightMap;
    
    private int size;
    
    private BitPlane closedPlane;
    
    private Heap heap;
    
    private BitPlane obstacles;
    
    public Terrain(int size)
    {
      this.size = size;
      // Generate runs before the planes and heap exist, but it touches only the height map.
      Generate(1);
      closedPlane = new BitPlane(size);
      heap = new Heap();
      obstacles = new BitPlane(size);
    }
    
    public int Size
    {
      get{return size;}
    }
    
    public void Generate(int octaves)
    {
      heightMap = Noise.Generate2D(0.35f, octaves, size);
    }
    
    /// <summary>
    /// Returns the cells from just after source up to and including destination, or null if the
    /// step limit is hit or the heap runs dry.
    /// </summary>
    public ArrayList FindPath(Point source, Point destination)
    {
      closedPlane.Clear();
      heap.Clear();
      
      int iterations = 0;

      float weight = 0;
      int mountainFactor = 20;
      // The step budget is 20 times the larger axis distance. For (0, 0) to (3, 5), max is 5 and
      // up to 101 points are popped before giving up. When source equals destination, the first
      // pop matches and an empty list is returned.
      int max = Math.Max(Math.Abs(source.X - destination.X), Math.Abs(source.Y - destination.Y));

      RoutingPoint point = new RoutingPoint(source.X, source.Y, weight, destination, null);
      heap.Insert(point);

      while(heap.Count > 0)
      {
        if(iterations++ > max * 20) return null;

        point = heap.GetMin();

        // This test comes before the obstacle check, so a destination marked as an obstacle is
        // still reached.
        if(point.Position == destination)
        {
          ArrayList list = new ArrayList();

          // The walk stops at the source, whose LastPoint is null, so the source is left out of
          // the list.
          while(point.LastPoint != null)
          {
            list.Insert(0, point.Position);
            point = point.LastPoint;
          }

          return list;
        }

        // A cell can be inserted several times, and only its first pop is expanded; later copies
        // are dropped here.
        if(!closedPlane[point.Position.X, point.Position.Y])
        {
          // An obstacle cell is popped but never expanded, except for the source, so a unit can
          // leave the cell it stands on.
          if(!obstacles[point.Position.X, point.Position.Y] || point.Position == source)
          {
            closedPlane[point.Position.X, point.Position.Y] = true;

            int x = point.Position.X;
            int y = point.Position.Y;
            
            if(x > 0)
            {
              // A straight step costs 1/size plus 20 times the height change. Stepping downhill
              // subtracts, so a step can lower the running weight.
              weight = point.Weight + 1.0f / size + (heightMap[x - 1, y] - heightMap[x, y]) * mountainFactor;
              heap.Insert(new RoutingPoint(point.Position.X - 1, point.Position.Y, weight, destination, point));
            }

            if(x < size - 1)
            {
              weight = point.Weight + 1.0f / size + (heightMap[x + 1, y] - heightMap[x, y]) * mountainFactor;
              heap.Insert(new RoutingPoint(point.Position.X + 1, point.Position.Y, weight, destination, point));
            }
            
            if(y > 0)
            {
              weight = point.Weight + 1.0f / size + (heightMap[x, y - 1] - heightMap[x, y]) * mountainFactor;
              heap.Insert(new RoutingPoint(point.Position.X, point.Position.Y - 1, weight, destination, point));
            }

            if(y < size - 1)
            {
              weight = point.Weight + 1.0f / size + (heightMap[x, y + 1] - heightMap[x, y]) * mountainFactor;
              heap.Insert(new RoutingPoint(point.Position.X, point.Position.Y + 1, weight, destination, point));
            }
            
            // Diagonal steps use 1.414/size as their distance term, with the same height penalty
            // as straight steps.
            if(x > 0)
            {
              if(y > 0)
              {
                weight = point.Weight + 1.414f/ size + (heightMap[x - 1, y - 1] - heightMap[x, y]) * mountainFactor;
                heap.Insert(new RoutingPoint(point.Position.X - 1, point.Position.Y - 1, weight, destination, point));
              }
              if(y < size - 1)
              {
                weight = point.Weight + 1.414f / size + (heightMap[x - 1, y + 1] - heightMap[x, y]) * mountainFactor;
                heap.Insert(new RoutingPoint(point.Position.X - 1, point.Position.Y + 1, weight, destination, point));
              }
            }
            
            if(x < size - 1)
            {
              if(y > 0)
              {
                weight = point.Weight + 1.414f / size + (heightMap[x + 1, y - 1] - heightMap[x, y]) * mountainFactor;
                heap.Insert(new RoutingPoint(point.Position.X + 1, point.Position.Y - 1, weight, destination, point));
              }
              if(y < size - 1)
              {
                weight = point.Weight + 1.414f / size + (heightMap[x + 1, y + 1] - heightMap[x, y]) * mountainFactor;
                heap.Insert(new RoutingPoint(point.Position.X + 1, point.Position.Y + 1, weight, destination, point));
              }
            }
          }
        }
      }

      return null;
    }

    /// <summary>
    /// The array is returned directly, so changes made through it affect later searches.
    /// </summary>
    public float[,] HeightMap
    {
      get{return heightMap;}
    }
    
    public BitPlane Obstacles
    {
      get{return obstacles;}
    }
  }
}
