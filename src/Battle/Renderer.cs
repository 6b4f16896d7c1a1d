/*
 * Draws the battle scene with OpenGL: the terrain heightmap with its side skirts, the animated
 * actor models, the knight mood markers, and rings and a frame for the cursor, selection and
 * orders. The constructor prepares GL state, textures, models and shaders in that order, and
 * SetBattle must be called before Render because it builds the vertex normals from the battle's
 * terrain. Render also does mouse picking: after the terrain is drawn it reads the depth under the
 * mouse to find a cell, and keeps pointer and secondaryPointer up to date, which MouseClick later
 * uses to select knights, select a region or issue an order. The useShaders flag chooses between
 * shader programs and a fixed-function fallback, and it is cleared when GL 1.3, GL 2.0 or shader
 * objects cannot be loaded.
 */
using System;
using System.Collections;
using System.Drawing;
using Tao.OpenGl;

namespace Battle
{
    /// <summary>
    /// Owns the GL resources and the camera state. Input handlers and Render read and write the
    /// same pointer, focus and zoom fields.
    /// </summary>
    public class Renderer
    {
        private Battle battle; // current battle
        /// <summary>
        /// Shader program for the mood markers. It reads the "time", "flame" and "noise" uniforms,
        /// and is only loaded when useShaders survives InitShaders.
        /// </summary>
        private int moodProgram;
        /// <summary>
        /// Shader program bound while actors are drawn. It reads the "knight" sampler and the
        /// "progress" blend uniform.
        /// </summary>
        private int knightProgram;

        private Glu.GLUquadric sphere; // shared sphere, used for many different things

        private Point mousePosition; // position of the mouse
        private bool mouseDrag; // flag telling whether the left button of the mouse is pressed

        /// <summary>
        /// The selection anchor. When it equals secondaryPointer there is no selection frame, only
        /// a single cursor cell.
        /// </summary>
        private Point pointer; // current selected cell
        private Point secondaryPointer; // another pointer used for creating a selection frame

        /// <summary>
        /// Indexed the same way as the terrain heightmap. It must be regenerated whenever the
        /// battle, and so the terrain, changes.
        /// </summary>
        private Vector[,] normals; // normals of all vertices in the heightmap
        /// <summary>
        /// Kept within -0.5..0.5 on both axes by MoveFocus. X maps to world x and Y maps to world
        /// z.
        /// </summary>
        private PointF focusPoint; // the current focus point of the scene
        /// <summary>
        /// Camera yaw in degrees. It is not wrapped, so it can grow past 360.
        /// </summary>
        private float yAngle; // the current yAngle of the camera
        /// <summary>
        /// Kept in 0..1 by Zoom. Render moves the camera back by 2.65 - zoom*1.8, which is 2.65 at
        /// zoom 0 and 0.85 at zoom 1.
        /// </summary>
        private float zoom; // camera zoom
        private int snowTexture; // handle to the snow texture

        private int noiseTexture; // handle to the noise texture
        private int flameTexture; // handle to the flame texture
        private int knightTexture; // handle to the knight texture
        private int outlawTexture; // handle to the outlaw texture

        private float[] lightPosition; // position of the light
        private float[] lightView; // light view matrix
        private float[] lightProjection; // light projection matrix
        private float[] lightBias; // light bias matrix

        private Model knight; // knight model
        private Model outlaw; // outlaw model

        /// <summary>
        /// Indexed by (int)ActorAction, so the enum values must run from zero without gaps.
        /// </summary>
        private Animation[] animations; // remembers which frames of the model belong to which action

        private bool useShaders; // boolean specifying whether shaders are supported

        /// <summary>
        /// The order matters. The GL context must exist before any GL call, and SetOpenGLState sets
        /// useShaders to true before InitTextures and InitShaders get the chance to clear it.
        /// </summary>
        public Renderer(IntPtr handle)
        {
            OpenGL.Init(handle);
            SetOpenGLState();
            InitTextures();
            LoadModels();
            InitShaders();
        }

        /// <summary>
        /// Sets current battle.
        /// </summary>
        /// <param name="battle">Current battle.</param>
        public void SetBattle(Battle battle)
        {
            this.battle = battle;
            // Render and RenderTerrain read normals, so a new battle needs fresh normals before
            // the next frame.
            GenerateNormals();
        }

        public void SetMousePosition(Point position)
        {
            mousePosition = position;
        }

        public void SetMouseDrag(bool drag)
        {
            mouseDrag = drag;
        }

        /// <summary>
        /// Reacts on mouse click.
        /// </summary>
        /// <param name="addSelection">Boolean specifying whether the new selection should be added to the old one.</param>
        public void MouseClick(bool addSelection)
        {
            // Equal pointers mean a plain click on one cell rather than a drag.
            if (pointer == secondaryPointer)
            {
                // If no knight is selected at the cell, the click becomes an order aimed at that
                // cell instead.
                if (!battle.SelectKnight(pointer, addSelection))
                {
                    battle.IssueOrder(pointer);
                }
            }
            else
            {
                // Normalizes the two drag corners so that the size is never negative. For example,
                // (2,3) and (5,1) give the corner (2,1) with width 3 and height 2.
                Point firstPoint = new Point(Math.Min(pointer.X, secondaryPointer.X), Math.Min(pointer.Y, secondaryPointer.Y));
                Point secondPoint = new Point(Math.Max(pointer.X, secondaryPointer.X), Math.Max(pointer.Y, secondaryPointer.Y));
                Rectangle selectionRectangle = new Rectangle(firstPoint.X, firstPoint.Y, secondPoint.X - firstPoint.X,
                                                             secondPoint.Y - firstPoint.Y);
                battle.SelectRegion(selectionRectangle, addSelection);
                // Collapses the frame so that RenderPointer draws a single cursor again, and the
                // next click counts as a single cell.
                pointer = secondaryPointer;
            }
        }

        public Point Pointer
        {
            get { return pointer; }
        }

        /// <summary>
        /// Clears memory before closing the application.
        /// </summary>
        public void Close()
        {
            // The programs exist only when shader loading succeeded.
            if (useShaders)
            {
                Gl.glDeleteProgram(knightProgram);
                Gl.glDeleteProgram(moodProgram);
            }
            OpenGL.ShutDown();
        }

        /// <summary>
        /// Sets the OpenGL context for the further rendering.
        /// </summary>
        private void SetOpenGLState()
        {
            Gl.glShadeModel(Gl.GL_SMOOTH);
            Gl.glClearColor(0, 0, 0, 1);
            Gl.glPointSize(4);
            Gl.glEnable(Gl.GL_POINT_SMOOTH);
            Gl.glLineWidth(2);
            Gl.glEnable(Gl.GL_LINE_SMOOTH);
            Gl.glEnable(Gl.GL_DEPTH_TEST);
            Gl.glDepthFunc(Gl.GL_LEQUAL);
            Gl.glEnable(Gl.GL_LIGHTING);
            Gl.glEnable(Gl.GL_LIGHT0);

            // Set optimistically here. InitTextures and InitShaders turn it off when the required
            // GL versions are missing.
            useShaders = true;
            sphere = Glu.gluNewQuadric();

            // The w component is 0, so this is a directional light coming from (1, 2.4, 1). Render
            // passes it after the camera is set, so it stays fixed to the scene.
            lightPosition = new float[]{1, 2.4f, 1, 0};
            lightView = new float[16];
            lightProjection = new float[16];
            lightBias = new float[]{
                                       0.5f, 0, 0, 0,
                                       0, 0.5f, 0, 0,
                                       0, 0, 0.5f, 0,
                                       0.5f, 0.5f, 0.5f, 1
                                   };
        }

        /// <summary>
        /// Loads all textures that can be used.
        /// </summary>
        private void InitTextures()
        {
            // Multitexturing and the later glActiveTexture calls need GL 1.3. Without it no
            // texture is loaded, the handles stay 0, and binding them simply unbinds texturing.
            if (!GlExtensionLoader.LoadExtension("GL_VERSION_1_3"))
            {
                useShaders = false;
                return;
            }
            snowTexture = OpenGL.Load2DTexture("data/textures/snow.bmp");
            noiseTexture = OpenGL.Load2DTexture("data/textures/noise.bmp");
            flameTexture = OpenGL.Load2DTexture("data/textures/flame.bmp");
            knightTexture = OpenGL.Load2DTexture("data/textures/knight.jpg");
            outlawTexture = OpenGL.Load2DTexture("data/textures/outlaw.jpg");
        }

        /// <summary>
        /// Loads all models that will be used.
        /// </summary>
        private void LoadModels()
        {
            // Knights and outlaws share one mesh and are told apart only by the texture bound in
            // Render.
            knight = new Model("data/models/knight.md2");
            outlaw = new Model("data/models/knight.md2");
            // One Animation slot for each ActorAction value, so every action can be looked up by
            // casting it to int.
            Array actionValues = Enum.GetValues(typeof (ActorAction));
            animations = new Animation[actionValues.Length];
            // The frame ranges are inclusive. For example, Striking 12..15 covers four frames, and
            // GetFrame spreads the animation progress across them.
            animations[(int)ActorAction.Idle] = new Animation(8, 9);
            animations[(int) ActorAction.Dying] = new Animation(4, 7);
            animations[(int) ActorAction.Blocking] = new Animation(8, 11);
            animations[(int) ActorAction.Striking] = new Animation(12, 15);
            animations[(int) ActorAction.Moving] = new Animation(0, 3);
        }

        /// <summary>
        /// Loads shaders if possible.
        /// </summary>
        private void InitShaders()
        {
            // The shader path needs both GL 2.0 and shader objects. If either one is missing, the
            // renderer falls back to RenderKnightMoodSimple and skips every uniform call.
            if (!GlExtensionLoader.LoadExtension("GL_VERSION_2_0"))
            {
                useShaders = false;
                return;
            }
            if (!GlExtensionLoader.LoadExtension("GL_ARB_shader_objects"))
            {
                useShaders = false;
                return;
            }
            moodProgram = OpenGL.LoadProgram("flame");
            knightProgram = OpenGL.LoadProgram("knight");
        }

        /// <summary>
        /// Generates normals of all vertices in the heightmap.
        /// </summary>
        public void GenerateNormals()
        {
            // For each interior vertex, four vectors run toward the neighbouring vertices, with a
            // horizontal step of 1/size and the height difference as the vertical part. Adjacent
            // pairs are crossed and summed, then normalized. On flat ground,
            // neighbours[1]*neighbours[0] works out to (0, h², 0) with h = 1/size, so the normal
            // is (0,1,0).
            int size = battle.Terrain.Size;
            float[,] heightMap = battle.Terrain.HeightMap;
            normals = new Vector[size,size];
            // Border vertices lack a neighbour on one side, so they are skipped here and handled
            // by the loop below.
            for (int y = 1; y < size - 1; y++)
            {
                for (int x = 1; x < size - 1; x++)
                {
                    Vector[] neighbours = new Vector[4];
                    neighbours[0] = new Vector(1f/size, heightMap[y, x] - heightMap[y - 1, x], 0);
                    neighbours[1] = new Vector(0, heightMap[y, x] - heightMap[y, x - 1], 1f/size);
                    neighbours[2] = new Vector(-1f/size, heightMap[y, x] - heightMap[y + 1, x], 0);
                    neighbours[3] = new Vector(0, heightMap[y, x] - heightMap[y, x + 1], -1f/size);
                    normals[y, x] = (neighbours[1]*neighbours[0] + neighbours[2]*neighbours[1] + neighbours[3]*neighbours[2] + neighbours[0]*neighbours[3]).Normalize();
                }
            }
            // Every border vertex gets a straight-up normal. When size is 2 or less, the whole map
            // ends up flat-lit this way.
            for (int i = 0; i < size; i++)
            {
                normals[i, 0] = new Vector(0, 1, 0);
                normals[i, size - 1] = new Vector(0, 1, 0);
                normals[0, i] = new Vector(0, 1, 0);
                normals[size - 1, i] = new Vector(0, 1, 0);
            }
        }

        /// <summary>
        /// Rotates the camera.
        /// </summary>
        public void Rotate(float angle)
        {
            // The angle is in degrees and is added to the current yaw. MoveFocus and the mood
            // billboards both depend on this value.
            yAngle += angle;
        }

        /// <summary>
        /// Moves the focus point.
        /// </summary>
        private void MoveFocus(Rectangle clientRectangle)
        {
            Point direction = new Point();
            // A band 40 pixels wide along each window edge scrolls the view. The left and top
            // edges give +1, and the right and bottom edges give -1.
            if (mousePosition.X < 40)
            {
                direction.X = +1;
            }
            else if (mousePosition.X >= clientRectangle.Width - 40)
            {
                direction.X = -1;
            }
            if (mousePosition.Y < 40)
            {
                direction.Y = +1;
            }
            else if (mousePosition.Y >= clientRectangle.Height - 40)
            {
                direction.Y = -1;
            }
            // Rotates the screen-space scroll direction by the camera yaw, so that scrolling
            // follows the view. At yaw 0, the left edge adds 0.03 to X. At yaw 90, cos is 0 and
            // sin is 1, so the same edge adds 0.03 to Y instead.
            focusPoint.X += 0.03f * (direction.X * (float)Math.Cos(yAngle * Math.PI / 180) + direction.Y * (float)(-Math.Sin(yAngle * Math.PI / 180)));
            focusPoint.Y += 0.03f * (direction.Y * (float)Math.Cos(yAngle * Math.PI / 180) + direction.X * (float)Math.Sin(yAngle * Math.PI / 180));
            // Clamps the focus point so it never leaves the terrain, which spans -0.5..0.5 in
            // world units.
            if (focusPoint.X > 0.5f) focusPoint.X = 0.5f;
            if (focusPoint.X < -0.5f) focusPoint.X = -0.5f;
            if (focusPoint.Y > 0.5f) focusPoint.Y = 0.5f;
            if (focusPoint.Y < -0.5f) focusPoint.Y = -0.5f;
        }

        public void Zoom(float factor)
        {
            // Clamps the result to 0..1. For example, zoom 0.9 with a factor of 0.3 gives 1.
            zoom = Math.Max(Math.Min(zoom + factor, 1), 0);
        }

        public void SetTime(float time)
        {
            if (useShaders)
            {
                // glUniform writes to the program currently in use, so the program is bound first
                // and unbound afterwards.
                Gl.glUseProgram(moodProgram);
                int loc = Gl.glGetUniformLocationARB(moodProgram, "time");
                Gl.glUniform1f(loc, time);
                Gl.glUseProgram(0);
            }
        }

        /// <summary>
        /// Renders the battle scene to the screen using OpenGL calls.
        /// </summary>
        public void Render(Rectangle clientRectangle)
        {
            float[,] heightMap = battle.Terrain.HeightMap;
            int size = battle.Terrain.Size;
            Gl.glViewport(clientRectangle.X, clientRectangle.Y, clientRectangle.Width, clientRectangle.Height);
            Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT); // clear the frame buffer
            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glLoadIdentity(); // load identity matrix to the PROJECTION Matrix
            // The projection has a 30 degree vertical field of view, a near plane at 0.1 and a far
            // plane at 10.
            Glu.gluPerspective(30, (float)clientRectangle.Width / clientRectangle.Height, 0.1f, 10);
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glLoadIdentity(); // load identity matrix to the Model View Matrix
            // Builds the camera: move it back according to zoom, tilt it 40 degrees down, yaw it
            // by yAngle, then shift the world by focusPoint so that the focus point lies under the
            // view centre.
            Gl.glTranslatef(0, -0.2f, -2.65f + zoom * 1.8f);
            Gl.glRotatef(40, 1, 0, 0); 
            Gl.glRotatef(yAngle, 0, 1, 0);
            Gl.glTranslatef(focusPoint.X, 0, focusPoint.Y);

            // Set after the modelview matrix, so the light direction is given in world space
            // rather than eye space.
            Gl.glLightfv(Gl.GL_LIGHT0, Gl.GL_POSITION, lightPosition);
            
            // The snow texture stays bound for both the side skirts and the terrain top.
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, snowTexture);
            Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_DIFFUSE, new float[]{0.48f, 0.36f, 0.26f, 1});
            Gl.glEnable(Gl.GL_LIGHTING);
            Gl.glEnable(Gl.GL_TEXTURE);
            Gl.glEnable(Gl.GL_TEXTURE_2D);
            RenderSides();
            
            Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_AMBIENT, new float[] { 0.2f, 0.2f, 0.2f, 1 });
            Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_SPECULAR, new float[] { 0.1f, 0.1f, 0.1f, 1 });
            Gl.glMaterialf(Gl.GL_FRONT_AND_BACK, Gl.GL_SHININESS, 60);
            // Above freezing, the ground gets a green diffuse material over the snow texture.
            // Otherwise it is white, so the snow shows through unchanged.
            if (Elements.World.ActiveWorld.Weather.Temperature > 0)
            {
                Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_DIFFUSE, new float[] { 0.12f, 0.50f, 0.00f, 1.0f }); // GRASS COLOR!
            }
            else
            {
                Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_DIFFUSE, new float[]{1, 1, 1, 1});
            }

            RenderTerrain(); // render terrain
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
            // Picking happens after the terrain is drawn and before the actors, so the depth
            // buffer holds only ground. The cursor therefore always lands on a cell, even when it
            // hovers over a model.
            Point newPointer = GetPosition(mousePosition);
            // When the mouse is over background, the result is (-1,-1) and both pointers keep
            // their last values.
            if (newPointer.X >= 0)
            {
                // Without a drag, both pointers follow the mouse together. During a drag only
                // secondaryPointer moves, and pointer stays as the frame's anchor.
                if (!mouseDrag)
                {
                    pointer = GetPosition(mousePosition);
                    secondaryPointer = pointer;
                }
                else
                {
                    secondaryPointer = GetPosition(mousePosition);
                }
            }
            // Runs after picking, so the focus change shows up in the next frame.
            MoveFocus(clientRectangle);

            if (useShaders)
            {
                Gl.glUseProgram(knightProgram);
                int loc = Gl.glGetUniformLocationARB(knightProgram, "knight");
                // The "knight" sampler reads texture unit 0, where the actor textures are bound
                // next.
                Gl.glUniform1i(loc, 0);
            }
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, knightTexture);
            RenderActors(battle.Knights, knight);
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, outlawTexture);
            RenderActors(battle.Outlaws, outlaw);
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
            Gl.glDisable(Gl.GL_TEXTURE_2D);

            // Flame goes on unit 0 and noise on unit 1, and the sampler uniforms are set to match.
            if (useShaders)
            {
                Gl.glUseProgram(moodProgram);
                Gl.glActiveTexture(Gl.GL_TEXTURE0);
                Gl.glBindTexture(Gl.GL_TEXTURE_2D, flameTexture);
                Gl.glActiveTexture(Gl.GL_TEXTURE1);
                Gl.glBindTexture(Gl.GL_TEXTURE_2D, noiseTexture);

                int loc = Gl.glGetUniformLocationARB(moodProgram, "flame");
                Gl.glUniform1i(loc, 0);
                loc = Gl.glGetUniformLocationARB(moodProgram, "noise");
                Gl.glUniform1i(loc, 1);
                RenderKnightMood();

                Gl.glUseProgram(0);
                // Unbinds both units and makes unit 0 active again, so that later binds and the
                // next frame start from unit 0.
                Gl.glActiveTexture(Gl.GL_TEXTURE0);
                Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
                Gl.glActiveTexture(Gl.GL_TEXTURE1);
                Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
                Gl.glActiveTexture(Gl.GL_TEXTURE0);
            }
            else
            {
                RenderKnightMoodSimple();
            }

            // Lighting is switched off so that the glColor3f values of the rings and the frame
            // show as given.
            Gl.glDisable(Gl.GL_LIGHTING);
            RenderPointer(); // renders cursor, selection, and destinations of actions
            OpenGL.SwapBuffers();
        }

        /// <summary>
        /// Calculates cell which corresponds to given position in world coordinates.
        /// </summary>
        /// <param name="mousePosition">Position in screen coordinates.</param>
        private Point GetPosition(Point mousePosition)
        {
            // Turns a mouse position into a terrain cell by reading the depth under the cursor and
            // unprojecting it with the current matrices. It must run while the camera matrices
            // from Render are loaded.
            int[] viewport = new int[4];
            double[] modelview = new double[16];
            double[] projection = new double[16];
            float winX, winY, winZ;
            double posX = 0, posY = 0, posZ = 0;
            int size = battle.Terrain.Size;

            Gl.glGetIntegerv(Gl.GL_VIEWPORT, viewport);
            Gl.glGetDoublev(Gl.GL_MODELVIEW_MATRIX, modelview);
            Gl.glGetDoublev(Gl.GL_PROJECTION_MATRIX, projection);
            winX = mousePosition.X;
            // GL puts its window origin at the bottom-left, while window mouse coordinates start
            // at the top-left, so Y is flipped.
            winY = viewport[3] - mousePosition.Y - 1.0f;
            float[] depth = new float[1];
            Gl.glReadPixels(mousePosition.X, viewport[3] - mousePosition.Y - 1, 1, 1, Gl.GL_DEPTH_COMPONENT, Gl.GL_FLOAT, depth);
            winZ = depth[0];
            // A depth of 1.0 is the cleared value, meaning nothing was drawn under the cursor.
            if (winZ == 1.0f)
            {
                return new Point(-1, -1);
            }
            Glu.gluUnProject(winX, winY, winZ, modelview, projection, viewport, out posX, out posY, out posZ);
            // Maps world x and z in -0.5..0.5 to cell indices with rounding, then keeps them in
            // 0..size-1. For example, with size 64 and posX 0.1, (0.6*64 + 0.5) = 38.9 gives cell
            // 38. Abs folds small negative results back to 0 or 1.
            return new Point
                               {
                                   X = Math.Min(Math.Abs((int)((posX + 0.5f)*size + 0.5f)), size - 1),
                                   Y = Math.Min(Math.Abs((int)((posZ + 0.5f)*size + 0.5f)), size - 1)
                               };
        }

        /// <summary>
        /// Renders the terrain.
        /// </summary>
        private void RenderTerrain()
        {
            float[,] heightMap = battle.Terrain.HeightMap;
            int size = battle.Terrain.Size;
            // Each cell is drawn as its own four-vertex triangle strip, which makes two triangles.
            // Index i runs along world x, index j along world z, and heightMap[i, j] gives the
            // height.
            for (int i = 0; i < size - 1; i++)
            {
                for (int j = 0; j < size - 1; j++)
                {
                    Gl.glBegin(Gl.GL_TRIANGLE_STRIP);
                    Gl.glNormal3f(normals[i, j].X, normals[i, j].Y, normals[i, j].Z);
                    // A step of 2/size in texture coordinates makes the snow texture repeat twice
                    // across the map.
                    Gl.glTexCoord2f(i * 2f / size, j * 2f / size);
                    Gl.glVertex3f((float)i / size - 0.5f, heightMap[i, j], (float)j / size - 0.5f);
                    Gl.glNormal3f(normals[i + 1, j].X, normals[i + 1, j].Y, normals[i + 1, j].Z);
                    Gl.glTexCoord2f((i + 1) * 2f / size, j * 2f / size);
                    Gl.glVertex3f((float)(i + 1) / size - 0.5f, heightMap[i + 1, j], (float)j / size - 0.5f);
                    Gl.glNormal3f(normals[i, j + 1].X, normals[i, j + 1].Y, normals[i, j + 1].Z);
                    Gl.glTexCoord2f(i * 2f / size, (j + 1) * 2f / size);
                    Gl.glVertex3f((float)i / size - 0.5f, heightMap[i, j + 1], (float)(j + 1) / size - 0.5f);
                    Gl.glNormal3f(normals[i + 1, j + 1].X, normals[i + 1, j + 1].Y, normals[i + 1, j + 1].Z);
                    Gl.glTexCoord2f((i + 1) * 2f / size, (j + 1) * 2f / size);
                    Gl.glVertex3f((float)(i + 1) / size - 0.5f, heightMap[i + 1, j + 1], (float)(j + 1) / size - 0.5f);
                    Gl.glEnd();
                }
            }
        }

        /// <summary>
        /// Renders sides of terrain.
        /// </summary>
        private void RenderSides()
        {
            // Draws four skirts that hang 5/size below the edge heights, so the map looks like a
            // solid slab. The texture repeats four times along each edge and uses v from 0 to 0.2.
            float[,] heightMap = battle.Terrain.HeightMap;
            int size = battle.Terrain.Size;

            // Render front side
            Gl.glBegin(Gl.GL_TRIANGLE_STRIP);
            Gl.glNormal3f(0, 1, 0);
            for (int i = 0; i < size; i++)
            {
                Gl.glTexCoord2f(4f * i / size, 0);
                Gl.glVertex3f((float)-0.5 + (float)i / size, heightMap[i, 0], -0.5f);
                Gl.glTexCoord2f(4f * i / size, 0.2f);
                Gl.glVertex3f((float)-0.5 + (float)i / size, heightMap[i, 0] - 5f / size, -0.5f);
            }
            Gl.glEnd();

            // Render back side
            Gl.glBegin(Gl.GL_TRIANGLE_STRIP);
            Gl.glNormal3f(0, 1, 0);
            for (int i = 0; i < size; i++)
            {
                Gl.glTexCoord2f(4f * i / size, 0);
                // The far edges sit at 0.5 - 1/size, which equals (size-1)/size - 0.5, the
                // position of the last grid column in RenderTerrain.
                Gl.glVertex3f((float)i / size - 0.5f, heightMap[i, size - 1], 0.5f - 1f / size);
                Gl.glTexCoord2f(4f * i / size, 0.2f);
                Gl.glVertex3f((float)i / size - 0.5f, heightMap[i, size - 1] - 5f / size, 0.5f - 1f / size);
            }
            Gl.glEnd();

            // Render left side
            Gl.glBegin(Gl.GL_TRIANGLE_STRIP);
            Gl.glNormal3f(0, 1, 0);
            for (int i = 0; i < size; i++)
            {
                Gl.glTexCoord2f(4f * i / size, 0);
                Gl.glVertex3f(-0.5f, heightMap[0, i], -0.5f + (float)i / size);
                Gl.glTexCoord2f(4f * i / size, 0.2f);
                Gl.glVertex3f(-0.5f, heightMap[0, i] - 5f / size, -0.5f + (float)i / size);
            }
            Gl.glEnd();

            // Render right side
            Gl.glBegin(Gl.GL_TRIANGLE_STRIP);
            Gl.glNormal3f(0, 1, 0);
            for (int i = 0; i < size; i++)
            {
                Gl.glTexCoord2f(4f * i / size, 0);
                Gl.glVertex3f(0.5f - 1f / size, heightMap[size - 1, i], -0.5f + (float)i / size);
                Gl.glTexCoord2f(4f * i / size, 0.2f);
                Gl.glVertex3f(0.5f - 1f / size, heightMap[size - 1, i] - 5f / size, -0.5f + (float)i / size);
            }
            Gl.glEnd();
        }

        /// <summary>
        /// Renders cursor, selection, and destinations of the actions.
        /// </summary>
        private void RenderPointer()
        {
            // With no frame, a single cursor ring is drawn, but only when the pointer lies inside
            // the map.
            if (pointer == secondaryPointer)
            {
                if (pointer.X >= 0 && pointer.Y >= 0 && pointer.X < battle.Terrain.Size && pointer.Y < battle.Terrain.Size)
                {
                    RenderRing(pointer, 0.5f, 1f, 0.5f);
                }
            }
            else
            {
                RenderSelectionFrame();
            }
            // For each selected knight, a reddish ring marks a target actor at its interpolated
            // position, or a blue ring marks the target cell. A cyan ring marks the knight itself.
            foreach (Knight k in battle.SelectedKnights)
            {
                if (k.Target != null)
                {
                    RenderRing(k.Target.Position, k.Target.NextCell, k.Target.ActionProgress, 1.0f, 0.5f, 0.5f);
                }
                else
                {
                    RenderRing(k.TargetCell, 0.5f, 0.5f, 1);
                }
                RenderRing(k.Position, k.NextCell, k.ActionProgress, 0.5f, 1f, 1f);
            }
        }

        /// <summary>
        /// Renders frame which marks the selection.
        /// </summary>
        private void RenderSelectionFrame()
        {
            int size = battle.Terrain.Size;
            float[,] heightMap = battle.Terrain.HeightMap;
            // Normalizes the corners so that every loop runs upward.
            Point firstPoint = new Point(Math.Min(pointer.X, secondaryPointer.X), Math.Min(pointer.Y, secondaryPointer.Y));
            Point secondPoint = new Point(Math.Max(pointer.X, secondaryPointer.X), Math.Max(pointer.Y, secondaryPointer.Y));

            // Four line strips follow the terrain heights along the frame's edges. They are raised
            // by 0.1/size so they sit just above the ground surface.
            Gl.glColor3f(0.2f, 0.8f, 0.2f);
            Gl.glBegin(Gl.GL_LINE_STRIP);
            for (int x = firstPoint.X; x <= secondPoint.X; x++)
            {
                Gl.glVertex3f((float)x / size - 0.5f, heightMap[x, firstPoint.Y] + 0.1f / size, (float)firstPoint.Y / size - 0.5f);
            }
            Gl.glEnd();
            Gl.glBegin(Gl.GL_LINE_STRIP);
            for (int x = firstPoint.X; x <= secondPoint.X; x++)
            {
                Gl.glVertex3f((float)x / size - 0.5f, heightMap[x, secondPoint.Y] + 0.1f / size, (float)secondPoint.Y / size - 0.5f);
            }
            Gl.glEnd();
            Gl.glBegin(Gl.GL_LINE_STRIP);
            for (int y = firstPoint.Y; y <= secondPoint.Y; y++)
            {
                Gl.glVertex3f((float)firstPoint.X / size - 0.5f, heightMap[firstPoint.X, y] + 0.1f / size, (float)y / size - 0.5f);
            }
            Gl.glEnd();
            Gl.glBegin(Gl.GL_LINE_STRIP);
            for (int y = firstPoint.Y; y <= secondPoint.Y; y++)
            {
                Gl.glVertex3f((float)secondPoint.X / size - 0.5f, heightMap[secondPoint.X, y] + 0.1f / size, (float)y / size - 0.5f);
            }
            Gl.glEnd();
        }

        /// <summary>
        /// Renders ring.
        /// </summary>
        /// <param name="position">The center of the ring in the map coordinates.</param>
        /// <param name="red">Red component of the color.</param>
        /// <param name="green">Green component of the color.</param>
        /// <param name="blue">Blue component of the color.</param>
        private void RenderRing(Point position, float red, float green, float blue)
        {
            int size = battle.Terrain.Size;
            float[,] heightMap = battle.Terrain.HeightMap;

            // Push and pop keep the ring's translation and rotation from leaking into later
            // drawing.
            Gl.glPushMatrix();
            Gl.glTranslatef((float)position.X / size - 0.5f, heightMap[position.X, position.Y] + 0.5f / size, (float)position.Y / size - 0.5f);
            // gluDisk draws in the z = 0 plane, and this rotation lays the disk flat on the
            // ground.
            Gl.glRotatef(90, 1, 0, 0);
            Gl.glColor3f(red, green, blue);
            // An inner radius of 0.6/size and an outer radius of 1/size with 6 slices gives a
            // hexagonal ring about one cell wide.
            Glu.gluDisk(sphere, 0.6 / size, 1.0 / size, 6, 6);
            Gl.glPopMatrix();
        }

        /// <summary>
        /// Renders ring.
        /// </summary>
        /// <param name="firstPosition">Beginning position.</param>
        /// <param name="secondPosition">End position.</param>
        /// <param name="mix">The portion of the first position included in final position.</param>
        /// <param name="red">Red component of the color.</param>
        /// <param name="green">Green component of the color.</param>
        /// <param name="blue">Blue component of the color.</param>
        private void RenderRing(Point firstPosition, Point secondPosition, float mix, float red, float green, float blue)
        {
            int size = battle.Terrain.Size;
            float[,] heightMap = battle.Terrain.HeightMap;
            PointF position = new PointF();
            // mix is the weight of the second position: 0 gives the first cell and 1 gives the
            // second. For example, (2,2) to (3,2) with mix 0.25 gives x = 2.25. The height is
            // blended with the same weight.
            position.X = firstPosition.X + (secondPosition.X - firstPosition.X) * mix;
            position.Y = firstPosition.Y + (secondPosition.Y - firstPosition.Y) * mix;
            float height = heightMap[firstPosition.X, firstPosition.Y] * (1 - mix) + heightMap[secondPosition.X, secondPosition.Y] * mix;
            
            Gl.glPushMatrix();
            Gl.glTranslatef(position.X / size - 0.5f, height + 0.5f / size, position.Y / size - 0.5f);
            Gl.glRotatef(90, 1, 0, 0);
            Gl.glColor3f(red, green, blue);
            Glu.gluDisk(sphere, 0.6 / size, 1.0 / size, 6, 6);
            Gl.glPopMatrix();
        }

        /// <summary>
        /// Renders actors.
        /// </summary>
        /// <param name="actors">List of actors.</param>
        /// <param name="model">Model to be used.</param>
        private void RenderActors(ArrayList actors, Model model)
        {
            float[,] heightMap = battle.Terrain.HeightMap;
            int size = battle.Terrain.Size;
            Point position;
            int loc = 0;
            if (useShaders)
            {
                // The uniform location is looked up once per call. It only takes effect because
                // Render has already bound knightProgram.
                loc = Gl.glGetUniformLocationARB(knightProgram, "progress");
            }
            Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_DIFFUSE, new float[]{1, 1, 1, 1});
            foreach (Actor actor in actors)
            {
                position = actor.Position;
                PointF positionF = new PointF();
                // Slides the actor from its cell toward NextCell by ActionProgress, in the same
                // way as the interpolating RenderRing.
                positionF.X = position.X + (actor.NextCell.X - position.X) * actor.ActionProgress;
                positionF.Y = position.Y + (actor.NextCell.Y - position.Y) * actor.ActionProgress;
                float height = heightMap[position.X, position.Y]*(1 - actor.ActionProgress) + heightMap[actor.NextCell.X, actor.NextCell.Y]*actor.ActionProgress;

                Gl.glPushMatrix();
                Gl.glTranslatef(positionF.X / size - 0.5f, height + 0.9f / size, positionF.Y / size - 0.5f);
                // Turns the model's z axis onto the world's y axis. The next rotation then turns
                // the model about its up axis toward FacingAngle, offset by 90 degrees.
                Gl.glRotatef(-90, 1, 0, 0);
                Gl.glRotatef(actor.FacingAngle - 90, 0, 0, 1);
                Gl.glScalef(0.0002f, 0.0002f, 0.0002f);
                if (useShaders)
                {
                    // Sends the fraction between the current and next keyframe for blending. For
                    // Striking 12..15 at progress 0.6, 4*0.6 = 2.4 gives frame 14, next frame 15
                    // and fraction 0.4.
                    Gl.glUniform1f(loc, animations[(int) actor.State].GetFraction(actor.AnimationProgress));
                }
                // GetNextFrame wraps around. At progress 0.9, Striking gives frame 15, and the
                // next frame returns to 12 for looping.
                model.RenderAnimation(animations[(int) actor.State].GetFrame(actor.AnimationProgress), animations[(int) actor.State].GetNextFrame(actor.AnimationProgress));
                Gl.glPopMatrix();
            }
        }

        /// <summary>
        /// Renders knight moods using shaders.
        /// </summary>
        private void RenderKnightMood()
        {
            // Draws one billboard quad, 1.4/size wide, 3/size above each knight, tinted by mood
            // through the diffuse material. The flame and noise shaders bound in Render shade it.
            float[,] heightMap = battle.Terrain.HeightMap;
            int size = battle.Terrain.Size;
            Point position;
            foreach (Knight knight in battle.Knights)
            {
                position = knight.Position;
                PointF positionF = new PointF();
                positionF.X = position.X + (knight.NextCell.X - position.X)*knight.ActionProgress;
                positionF.Y = position.Y + (knight.NextCell.Y - position.Y)*knight.ActionProgress;
                float height = heightMap[position.X, position.Y]*(1 - knight.ActionProgress) + heightMap[knight.NextCell.X, knight.NextCell.Y]*knight.ActionProgress;

                Gl.glPushMatrix();
                Gl.glTranslatef(positionF.X / size - 0.5f, height + 3f / size, positionF.Y / size - 0.5f);
                // A mood not listed here keeps the diffuse colour left by the previous knight.
                switch (knight.Mood)
                {
                    case KnightMood.Neutral:
                        Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_DIFFUSE, new float[]{1, 1, 1, 1});
                        break;
                    case KnightMood.Rage:
                        Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_DIFFUSE, new float[]{1, 0.5f, 0.5f, 1});
                        break;
                    case KnightMood.Inspired:
                        Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_DIFFUSE, new float[]{0.5f, 1, 0.5f, 1});
                        break;
                    case KnightMood.Fear:
                        Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_DIFFUSE, new float[]{0.5f, 0.5f, 1, 1});
                        break;
                }
                // Undoes the camera's yaw and then its 40 degree tilt, in reverse order, so the
                // quad faces the viewer.
                Gl.glRotatef(-yAngle, 0, 1, 0);
                Gl.glRotatef(-40, 1, 0, 0);
                Gl.glBegin(Gl.GL_QUADS);
                Gl.glVertex3f(-0.7f / size, -0.7f / size, 0);
                Gl.glVertex3f(-0.7f / size, 0.7f / size, 0);
                Gl.glVertex3f(0.7f / size, 0.7f / size, 0);
                Gl.glVertex3f(0.7f / size, -0.7f / size, 0);
                Gl.glEnd();
                Gl.glPopMatrix();
            }
            // Restores white diffuse, so that later lit drawing is not tinted by the last mood.
            Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_DIFFUSE, new float[]{1, 1, 1, 1});
        }

        /// <summary>
        /// Renders knight moods without shaders.
        /// </summary>
        private void RenderKnightMoodSimple()
        {
            // The fallback without shaders draws a small sphere of radius 0.3/size, using the same
            // mood colours and position as the billboard path.
            float[,] heightMap = battle.Terrain.HeightMap;
            int size = battle.Terrain.Size;
            Point position;
            foreach (Knight knight in battle.Knights)
            {
                position = knight.Position;
                PointF positionF = new PointF();
                positionF.X = position.X + (knight.NextCell.X - position.X)*knight.ActionProgress;
                positionF.Y = position.Y + (knight.NextCell.Y - position.Y)*knight.ActionProgress;
                float height = heightMap[position.X, position.Y]*(1 - knight.ActionProgress) + heightMap[knight.NextCell.X, knight.NextCell.Y]*knight.ActionProgress;

                Gl.glPushMatrix();
                Gl.glTranslatef(positionF.X / size - 0.5f, height + 3f / size, positionF.Y / size - 0.5f);
                switch (knight.Mood)
                {
                    case KnightMood.Neutral:
                        Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_DIFFUSE, new float[]{1, 1, 1, 1});
                        break;
                    case KnightMood.Rage:
                        Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_DIFFUSE, new float[]{1, 0.5f, 0.5f, 1});
                        break;
                    case KnightMood.Inspired:
                        Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_DIFFUSE, new float[]{0.5f, 1, 0.5f, 1});
                        break;
                    case KnightMood.Fear:
                        Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_DIFFUSE, new float[]{0.5f, 0.5f, 1, 1});
                        break;
                }
                Glu.gluSphere(sphere, 0.3f / size, 8, 8);
                Gl.glPopMatrix();
            }
            Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_DIFFUSE, new float[]{1, 1, 1, 1});
        }
    }
}
