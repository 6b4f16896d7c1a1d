/*
 * Paints the manor view. Each Draw copies the plan image into a fresh offscreen bitmap and
 * overlays a picture for each building the active manor owns. It then stretches the result across
 * the client area of the GUI window. Overlay positions are fixed offsets in plan pixels, worked
 * out once when the object is created.
 */
using System;
using Tao.OpenGl;

namespace ELBEFEN
{
  /// <summary>
  /// Displays layer of background.
  /// </summary>
  public class Background
  {
    private System.Drawing.Rectangle destWaterMill;
    private System.Drawing.Rectangle destWindMill;
    private System.Drawing.Rectangle destBakery;
    private System.Drawing.Rectangle destMine;
    private System.Drawing.Rectangle destQuarry;
    private System.Drawing.Rectangle destSawmill;
    private System.Drawing.Rectangle destWinePress;
    private System.Drawing.Rectangle destForge;
    private System.Drawing.Rectangle destHorseFarm;
    #region CTR
    /// <summary>
    /// Init reads the image sizes from GUI.Current, so those images must be loaded before a
    /// Background is built.
    /// </summary>
    public Background()
    {
      Init();
    }

    /// <summary>
    /// Initializes destination rectangles.
    /// </summary>
    private void Init()
    {
      // Each rectangle places an overlay at its native size at a fixed spot in the plan's pixel
      // space. The final stretch scales overlays and plan together.
      destWaterMill = new System.Drawing.Rectangle(124, 789, GUI.Current.backgroundWaterMill.Width, GUI.Current.backgroundWaterMill.Height);
      destWindMill = new System.Drawing.Rectangle(1164, 416, GUI.Current.backgroundWindMill.Width, GUI.Current.backgroundWindMill.Height);
      destBakery = new System.Drawing.Rectangle(755, 823, GUI.Current.backgroundBakery.Width, GUI.Current.backgroundBakery.Height);
      destMine = new System.Drawing.Rectangle(325, 215, GUI.Current.backgroundMine.Width, GUI.Current.backgroundMine.Height);
      destQuarry = new System.Drawing.Rectangle(32, 376, GUI.Current.backgroundQuarry.Width, GUI.Current.backgroundQuarry.Height);
      destSawmill = new System.Drawing.Rectangle(1095, 291, GUI.Current.backgroundSawmill.Width, GUI.Current.backgroundSawmill.Height);
      destWinePress = new System.Drawing.Rectangle(0, 566, GUI.Current.backgroundWinePress.Width, GUI.Current.backgroundWinePress.Height);
      destForge = new System.Drawing.Rectangle(565, 801, GUI.Current.backgroundForge.Width, GUI.Current.backgroundForge.Height);
      destHorseFarm = new System.Drawing.Rectangle(944, 387, GUI.Current.backgroundHorseFarm.Width, GUI.Current.backgroundHorseFarm.Height);
    }
    #endregion

    /// <summary>
    /// Draws background plan with existing buildings.
    /// </summary>
    /// <param name="g">Graphics to draw to</param>
    public void Draw(System.Drawing.Graphics g)
    {
      // Building into a separate bitmap lets the whole scene be scaled onto the target in one
      // DrawImage call. Both the bitmap and its Graphics are disposed at the end of each call.
      System.Drawing.Image plan = new System.Drawing.Bitmap(GUI.Current.backgroundPlan.Width, GUI.Current.backgroundPlan.Height);
      System.Drawing.Graphics gPlan = System.Drawing.Graphics.FromImage(plan);
      gPlan.DrawImage(GUI.Current.backgroundPlan, new System.Drawing.Rectangle(0, 0, GUI.Current.backgroundPlan.Width, GUI.Current.backgroundPlan.Height), 0, 0, GUI.Current.backgroundPlan.Width, GUI.Current.backgroundPlan.Height, System.Drawing.GraphicsUnit.Pixel);

      // Overlays are painted in this order, so a later image covers an earlier one wherever their
      // rectangles overlap.
      if (Elements.World.ActiveWorld.ActiveManor.Buildings.Contains("Bakery"))
      {
          gPlan.DrawImage(GUI.Current.backgroundBakery, destBakery);
      }
      if (Elements.World.ActiveWorld.ActiveManor.Buildings.Contains("Mine"))
      {
          gPlan.DrawImage(GUI.Current.backgroundMine, destMine);
      }
      if (Elements.World.ActiveWorld.ActiveManor.Buildings.Contains("Quarry"))
      {
          gPlan.DrawImage(GUI.Current.backgroundQuarry, destQuarry);
      }
      if (Elements.World.ActiveWorld.ActiveManor.Buildings.Contains("Sawmill"))
      {
          gPlan.DrawImage(GUI.Current.backgroundSawmill, destSawmill);
      }
      if (Elements.World.ActiveWorld.ActiveManor.Buildings.Contains("WinePress"))
      {
          gPlan.DrawImage(GUI.Current.backgroundWinePress, destWinePress);
      }
      if (Elements.World.ActiveWorld.ActiveManor.Buildings.Contains("Forge"))
      {
          gPlan.DrawImage(GUI.Current.backgroundForge, destForge);
      }
      if (Elements.World.ActiveWorld.ActiveManor.Buildings.Contains("HorseFarm"))
      {
          gPlan.DrawImage(GUI.Current.backgroundHorseFarm, destHorseFarm);
      }
      // The mill picture depends on the land. If the River flag is set, as with River | Woods (0x3
      // & 0x1 = 0x1), the water mill is drawn; otherwise the wind mill is.
      if (Elements.World.ActiveWorld.ActiveManor.Buildings.Contains("Mill"))
      {
          if ((Elements.World.ActiveWorld.ActiveManor.Land & Elements.LandType.River) ==
              Elements.LandType.River)
          {
              gPlan.DrawImage(GUI.Current.backgroundWaterMill, destWaterMill);
          }
          else
          {
              gPlan.DrawImage(GUI.Current.backgroundWindMill, destWindMill);
          }
      }
      
      // The plan's full pixel extent is scaled into the window's client rectangle, whatever its
      // aspect ratio.
      g.DrawImage(plan, System.Windows.Forms.Control.FromHandle(GUI.Current.Handle).ClientRectangle,0,0,plan.Width,plan.Height,System.Drawing.GraphicsUnit.Pixel);
      gPlan.Dispose();
      plan.Dispose();
    }

    /// <summary>
    /// Holds no resources to release and does nothing.
    /// </summary>
    public void Close()
    {
    }
  }
}
