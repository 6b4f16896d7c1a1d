using System;

namespace Battle
{
	public class Noise
	{
		// Generates a set of points that represent a fractal.
		public static float[] Generate1D(float amplitude, int octaves, int points)
		{
			// Create the output array.
			float[] o = new float[points];
			Random r = new Random();

			// Add each octave together.
			for(int i = 0; i < octaves; i++)
			{
				// Generate the array of control points.
				float a = amplitude / (float)Math.Pow(2, i);
				// One extra point before and two after give 2^(i+1) segments with four neighbours
				// each; octave 0 makes 5 points and 2 segments.
				float[] c = new float[(int)Math.Pow(2, i + 1) + 3];
				for(int j = 0; j < c.Length; j++)
				{
					c[j] = (float)r.NextDouble() * a;
				}

				// Generate the output values.
				for(int j = 1; j < c.Length - 2; j++)
				{
					CubicSpline spline = new CubicSpline(c[j - 1], c[j], c[j + 1], c[j + 2]);
					// Each segment fills points / segments samples by integer division; points =
					// 100 at octave 2 gives 8 segments of 12, leaving the last 4 untouched.
					for(int k = 0; k < Math.Min(points / (c.Length - 3), points); k++)
					{
						o[(j - 1) * (points / (c.Length - 3)) + k] += spline.GetValue((float)k / (points / (c.Length - 3)));
					}
				}
			}

			// Normalize the output.
			float max = 0;
			for(int i = 0; i < o.Length; i++)
			{
				if(o[i] > max)
					max = o[i];
			}
			// Scaled so the peak becomes amplitude; an all-zero output leaves max at zero and
			// yields NaN values.
			max /= amplitude;
			for(int i = 0; i < o.Length; i++)
			{
				o[i] /= max;
			}

			// Return the output array.
			return o;
		}

		// Generates a set of points that represent a fractal.
		public static float[,] Generate2D(float amplitude, int octaves, int points)
		{
			// Create the output array.
			float[,] o = new float [points, points];
			Random r = new Random();

			// Add each octave together.
			for(int i = 0; i < octaves; i++)
			{
				// Generate the array of control points.
				float a = amplitude / (float)Math.Pow(2, i);
				int c = (int)Math.Pow(2, i + 1) + 3;
				float[,] cp = new float[c,c];
				for(int j = 0; j < c; j++)
				{
					for(int k = 0; k < c; k++)
					{
						cp[j, k] = (float)r.NextDouble() * a;
					}
				}

				// Generate the output values.
				for(int j = 1; j < c - 2; j++)
				{
					// Four splines slide along k; each step builds only the newest one, and the
					// others shift down at the end.
					CubicSpline[] splines = new CubicSpline[4];
					for(int k = 0; k < 3; k++)
					{
						splines[k] = new CubicSpline(cp[j-1, k], cp[j, k], cp[j + 1, k], cp[j + 2, k]);
					}
					for(int k = 1; k < c - 2; k++)
					{
						splines[3] = new CubicSpline(cp[j-1, k + 2], cp[j, k + 2], cp[j + 1, k + 2], cp[j + 2, k + 2]);
						for(int l = 0; l < Math.Min(points / (c - 3), points); l++)
						{
							float f = (float)l / (points / (c - 3));
							// Evaluate the four splines at f, then interpolate across them for a
							// bicubic patch.
							CubicSpline spline = new CubicSpline(splines[0].GetValue(f), splines[1].GetValue(f), splines[2].GetValue(f), splines[3].GetValue(f));
							for(int m = 0; m < Math.Min(points / (c - 3), points); m++)
							{
								o[(j - 1) * (points / (c - 3)) + l, (k - 1) * (points / (c - 3)) + m] += spline.GetValue((float)m / (points / (c - 3)));
							}
						}
						for(int l = 0; l < 3; l++)
						{
							splines[l] = splines[l + 1];
						}
					}
				}
			}

			// Normalize the output.
			float max = 0;
			for(int i = 0; i < points; i++)
			{
				for(int j = 0; j < points; j++)
				{
					if(o[i, j] > max)
						max = o[i, j];
				}
			}
			max /= amplitude;
			for(int i = 0; i < points; i++)
			{
				for(int j = 0; j < points; j++)
				{
					o[i, j] /= max;
				}
			}

			// Return the output array.
			return o;
		}

		// Generates a set of points that represent a fractal.
		public static byte[, ,] Generate3D(float amplitude, int octaves, int points)
		{
			// Create the output array.
			byte[, ,] o = new byte [points, points, points];

			// Add each octave together.
			for(int i = 0; i < octaves; i++)
			{
			}

			// Return the output array.
			return o;
		}
	}
}
