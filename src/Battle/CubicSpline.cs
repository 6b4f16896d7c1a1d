namespace Battle
{
	public class CubicSpline
	{
		// The 4 coefficients of cubic polynomial.
		private float[] coefficients;

		// The constructor.
		public CubicSpline(float a, float b, float c, float d)
		{
			coefficients = new float[4];
			// Curve runs from b at x = 0 to c at x = 1; a and d only shape the slopes.
			coefficients[0] = d		-	c		+ (b - a);
			coefficients[1] = c		-	d		+ 2 * (a - b);
			coefficients[2] = c		-	a;
			coefficients[3] = b;
		}

		// Returns the value of the curve at x.
		public float GetValue(float x)
		{
			return coefficients[0] * x * x * x + coefficients[1] * x * x + coefficients[2] * x + coefficients[3];
		}
	}
}
