/*
 * Checks the battle from two sides. One test fights a whole battle through the world on a thread
 * of its own and drives the battle window with a key. The others build a Battle, Terrain, Model or
 * BitPlane directly and check selection, orders, pathfinding, the heightmap, model loading and
 * knights' moods without any window. The fought-out test needs Game.Start first and reads
 * BattleForm's static state, so it depends on the assembly setting that runs tests one at a time.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Battle;
using Elements;
using Xunit;

namespace KingdomOfDesires.Tests
{
	/// <summary>
	/// Job 13: the battle, in its OpenGL window as the world opens it, and the rules it rests on.
	/// </summary>
	public class BattleTests
	{
		[Fact]
		public void ADefendedAttackIsFoughtOutOnTheBattlefieldAndItsLossesGoBackToTheManor()
		{
			Game.Start();        // the main window is there, as in the game
			TestShell shell = TestShell.NewWorld();
			Manor manor = World.ActiveWorld.ActiveManor;
			// The private fields are set directly so the manor has four knights, all equipped, to
			// fight with.
			Game.SetField(manor, "knightCount", 4);
			Game.SetField(manor, "equippedKnightCount", 4);

			bool won = false;
			// World.Battle does not return until the fight ends, so it runs on its own thread
			// while the test waits for BattleForm.Running and the static currentForm field.
			System.Threading.Thread world = new System.Threading.Thread(() => won = World.ActiveWorld.Battle(2));
			world.Start();
			Game.Until(() => BattleForm.Running && Game.Field<BattleForm>(typeof(BattleForm), "currentForm") != null);
			BattleForm form = Game.Field<BattleForm>(typeof(BattleForm), "currentForm");
			Game.Until(() => form.IsHandleCreated && form.Visible);
			// The shell has counted exactly one battle opened.
			Assert.Equal(1, shell.Battles);

			// OnKeyDown is protected on Control, so it is reached by reflection and invoked
			// through form.Invoke on the form's own thread.
			MethodInfo keyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
			form.Invoke((System.Action)(() => keyDown.Invoke(form, new object[] { new KeyEventArgs(Keys.Return) })));        // start
			// Return is the only input sent, so the fight must end on its own within three minutes
			// or the test fails.
			Assert.True(world.Join(180000), "The battle did not end by itself.");

			Assert.False(BattleForm.Running);
			// Battle's result is a win exactly when no outlaws are left, and one side or the other
			// is wiped out.
			Assert.Equal(BattleForm.Outlaws <= 0, won);
			Assert.True(BattleForm.Knights == 0 || BattleForm.Outlaws == 0);
			// The knights still alive are written back to the manor as both its knights and its
			// equipped knights.
			Assert.Equal(BattleForm.Knights, manor.KnightCount);
			Assert.Equal(BattleForm.Knights, manor.EquippedKnightCount);
		}

		/// <summary>
		/// The field side of 32 matches the checks below: 32 / 3 = 10, so knights start in cells
		/// with both coordinates below 10 and outlaws in cells with both at 22 or above.
		/// </summary>
		private static Battle.Battle NewBattle(int knights, int outlaws)
		{
			return new Battle.Battle(32, knights, outlaws);
		}

		[Fact]
		public void KnightsAreSelectedByAClickOrAFrameAndControlAddsToTheSelection()
		{
			Battle.Battle battle = NewBattle(2, 1);
			Knight first = (Knight)battle.Knights[0], second = (Knight)battle.Knights[1];
			Outlaw outlaw = (Outlaw)battle.Outlaws[0];

			// A click on an outlaw's cell selects nothing and returns false.
			Assert.False(battle.SelectKnight(outlaw.Position, false));
			Assert.True(battle.SelectKnight(first.Position, false));
			Assert.Equal(new object[] { first }, battle.SelectedKnights.ToArray());
			Assert.True(battle.SelectKnight(second.Position, true));
			Assert.Equal(2, battle.SelectedKnights.Count);
			Assert.True(battle.SelectKnight(first.Position, true));        // a second click with Ctrl unselects
			Assert.Equal(new object[] { second }, battle.SelectedKnights.ToArray());

			// The 10 by 10 square from the origin covers the knights' corner, so it selects both.
			Assert.True(battle.SelectRegion(new Rectangle(0, 0, 32 / 3, 32 / 3), false));
			Assert.Equal(2, battle.SelectedKnights.Count);
			// A zero-size square at (31, 0) holds no knight. Without Ctrl it returns false and
			// also clears the earlier selection.
			Assert.False(battle.SelectRegion(new Rectangle(31, 0, 0, 0), false));
			Assert.Empty(battle.SelectedKnights);
		}

		[Fact]
		public void AnOrderSendsTheSelectedKnightsToAFreeCellOrAgainstAnOutlaw()
		{
			Battle.Battle battle = NewBattle(2, 1);
			Knight knight = (Knight)battle.Knights[0], other = (Knight)battle.Knights[1];
			Outlaw outlaw = (Outlaw)battle.Outlaws[0];
			battle.SelectKnight(knight.Position, false);

			battle.IssueOrder(other.Position);        // a cell taken by a knight: no order
			// TargetCell starts at the knight's own Position, so an unchanged target shows the
			// order was refused.
			Assert.Equal(knight.Position, knight.TargetCell);

			// The cell is three columns toward the middle of the 32-cell field: to the right of a
			// knight in the left half, to the left otherwise. The loop then steps down until the
			// cell is free.
			Point cell = new Point(knight.Position.X < 16 ? knight.Position.X + 3 : knight.Position.X - 3, knight.Position.Y);
			while (battle.Terrain.Obstacles[cell.X, cell.Y])
				cell.Y++;
			battle.IssueOrder(cell);
			Assert.Equal(cell, knight.TargetCell);
			// Only the selected knight takes the order.
			Assert.Equal(other.Position, other.TargetCell);
			// The loop stops as soon as the knight arrives, and 2000 Advance calls bound the wait.
			for (int tick = 0; tick < 2000 && knight.Position != cell; tick++)
				knight.Advance();
			Assert.Equal(cell, knight.Position);
			// The cell the knight now stands on counts as an obstacle, so occupied cells are kept
			// in the same grid as the terrain's obstacles.
			Assert.True(battle.Terrain.Obstacles[cell.X, cell.Y]);

			battle.IssueOrder(outlaw.Position);
			// An order on an outlaw's cell makes that outlaw the knight's Target.
			Assert.Same(outlaw, knight.Target);
		}

		[Fact]
		public void APathGoesAroundObstaclesToItsDestination()
		{
			Terrain terrain = new Terrain(16);
			// Zeroing the heightmap leaves only the obstacles to shape the path.
			Array.Clear(terrain.HeightMap, 0, terrain.HeightMap.Length);
			// The wall at x = 8 covers y 1 to 7 and leaves gaps at y = 0 and from y = 8 down. The
			// path from (4, 4) to (12, 4) must therefore go round one end.
			for (int y = 1; y <= 7; y++)
				terrain.Obstacles[8, y] = true;

			ArrayList path = terrain.FindPath(new Point(4, 4), new Point(12, 4));

			Assert.NotNull(path);
			Point last = new Point(4, 4);
			foreach (Point cell in path)
			{
				Assert.False(terrain.Obstacles[cell.X, cell.Y]);
				// Each step moves at most one cell in x and in y, so diagonal steps pass, and no
				// step lands on an obstacle.
				Assert.True(Math.Abs(cell.X - last.X) <= 1 && Math.Abs(cell.Y - last.Y) <= 1);
				last = cell;
			}
			Assert.Equal(new Point(12, 4), last);

			// A wall across every row leaves no way through, and FindPath returns null.
			for (int y = 0; y < 16; y++)
				terrain.Obstacles[8, y] = true;
			Assert.Null(terrain.FindPath(new Point(4, 4), new Point(12, 4)));
		}

		[Fact]
		public void TheBattlefieldIsAHeightmapWithTheActorsCellsTaken()
		{
			Battle.Battle battle = NewBattle(3, 2);
			battle.Terrain.Generate(2);
			// Both bounds start at 0, so the checks pass only if some height reaches 0.35 and none
			// sinks to -0.05.
			float highest = 0, lowest = 0;
			foreach (float height in battle.Terrain.HeightMap)
			{
				highest = Math.Max(highest, height);
				lowest = Math.Min(lowest, height);
			}
			Assert.Equal(0.35f, highest, 4);        // scaled to the amplitude
			Assert.True(lowest > -0.05f);        // the splines overshoot a little below the ground

			int taken = 0;
			for (int x = 0; x < 32; x++)
				for (int y = 0; y < 32; y++)
					if (battle.Terrain.Obstacles[x, y])
						taken++;
			// Five cells are taken, one for each of the 3 knights and 2 outlaws, so the generated
			// field holds no other obstacle.
			Assert.Equal(5, taken);
			foreach (Actor knight in battle.Knights)
				Assert.True(knight.Position.X < 32 / 3 && knight.Position.Y < 32 / 3);
			foreach (Actor outlaw in battle.Outlaws)
				Assert.True(outlaw.Position.X >= 32 - 32 / 3 && outlaw.Position.Y >= 32 - 32 / 3);
		}

		[Fact]
		public void EachCornerOfAModelsTrianglesKeepsItsVertexAndItsOwnTextureCoordinates()
		{
			string file = Path.GetTempFileName();
			// The header's last offsets, 64, 80 and 104, are where the texture coordinates, the
			// triangles and the frame begin. Sixteen ints take 64 bytes, eight shorts add 16, and
			// twelve ushorts add 24.
			using (BinaryWriter writer = new BinaryWriter(File.Create(file)))
			{
				// header: texture 4x4, no skins, 4 vertices, 4 texture coordinates, 2 triangles, 1 frame, and the offsets
				foreach (int value in new int[] { 844121161, 8, 4, 4, 0, 0, 4, 4, 2, 0, 1, 0, 64, 80, 104, 0 })
					writer.Write(value);
				// These are four texture coordinates, (0,0) to (3,3). Divided by the texture width
				// of 4, each gives u = n / 4.
				foreach (short value in new short[] { 0, 0, 1, 1, 2, 2, 3, 3 })
					writer.Write(value);
				// the triangles share vertices 1 and 2, with other texture coordinates in each
				foreach (ushort value in new ushort[] { 0, 1, 2, 0, 1, 2, 2, 1, 3, 3, 0, 1 })
					writer.Write(value);
				foreach (float value in new float[] { 1, 1, 1, 0, 0, 0 })        // scale and translation
					writer.Write(value);
				// Sixteen zero bytes lie between the scale and translation and the four vertices.
				writer.Write(new byte[16]);
				// Each vertex takes four bytes, and only the first is nonzero.
				for (byte vertex = 0; vertex < 4; vertex++)
					writer.Write(new byte[] { vertex, 0, 0, 0 });        // vertex n lies at x = n
			}
			// Model reads the file as it is built, so the test deletes the file straight after.
			Model model = new Model(file);
			File.Delete(file);

			float[] texCoords = Game.Field<Triangles>(model, "triangles").TexCoords;
			float[] vertices = Game.Field<Frame[]>(model, "frames")[0].Vertices;
			// The first triangle is vertices 0, 1, 2 with coordinates 0, 1, 2. The second is
			// vertices 2, 1, 3 with coordinates 3, 0, 1. Vertices 1 and 2 therefore appear twice
			// with different coordinates, and each of the six corners must keep its own.
			int[] vertexOf = { 0, 1, 2, 2, 1, 3 }, texCoordOf = { 0, 1, 2, 3, 0, 1 };
			for (int corner = 0; corner < 6; corner++)
			{
				// The arrays hold three floats per corner for vertices and two for coordinates, so
				// corner c's x is at c * 3 and its u at c * 2.
				Assert.Equal(vertexOf[corner], vertices[corner * 3]);
				Assert.Equal(texCoordOf[corner] / 4f, texCoords[corner * 2]);
			}
		}

		[Fact]
		public void AndAndOrOfTwoBitPlanesMakeANewPlaneAndLeaveBothAsTheyWere()
		{
			// The two 2 by 2 planes share only the bit at [1, 0].
			BitPlane first = new BitPlane(2), second = new BitPlane(2);
			first[0, 0] = first[1, 0] = true;
			second[1, 0] = second[0, 1] = true;

			BitPlane and = first.And(second), or = first.Or(second);

			Assert.True(and[1, 0] && !and[0, 0] && !and[0, 1]);
			Assert.True(or[0, 0] && or[1, 0] && or[0, 1] && !or[1, 1]);
			// Both inputs still hold their own bits after And and Or.
			Assert.True(first[0, 0] && first[1, 0] && !first[0, 1]);
			Assert.True(!second[0, 0] && second[1, 0] && second[0, 1]);
			// Setting a bit in the And result leaves first and the Or result unchanged, so the
			// result has storage of its own.
			and[1, 1] = true;
			Assert.False(first[1, 1] || or[1, 1]);
		}

		[Fact]
		public void AKnightsMoodSetsItsSpeedAndAttack()
		{
			// A new knight starts out Neutral.
			Knight knight = (Knight)NewBattle(1, 1).Knights[0];
			Assert.Equal(KnightMood.Neutral, knight.Mood);
			// Each row holds the speed and attack for the mood at the same index: Neutral 2 and 2,
			// Rage 3 and 3, Inspired 2 and 3, Fear 2 and 1.
			int[,] expected = { { 2, 2 }, { 3, 3 }, { 2, 3 }, { 2, 1 } };
			KnightMood[] moods = { KnightMood.Neutral, KnightMood.Rage, KnightMood.Inspired, KnightMood.Fear };
			for (int i = 0; i < moods.Length; i++)
			{
				// The moods are applied one after another, and each yields its own row rather than
				// adding to the mood before.
				knight.MoodStimuli(moods[i]);
				Assert.Equal(moods[i], knight.Mood);
				Assert.Equal(expected[i, 0], knight.Speed);
				Assert.Equal(expected[i, 1], knight.Attack);
			}
		}
	}
}
