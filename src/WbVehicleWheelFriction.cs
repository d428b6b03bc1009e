/*
 * Static friction-curve helpers built on two ascending coefficient tables, where entry i belongs
 * to a slope of (i+1)*50. getValue turns a slope into a coefficient scaled by slip, and getSlope
 * inverts that lookup. getPeakValue joins the values at slip 1 and at 1 + gripRange with a Hermite
 * curve and returns its highest sampled point as (slip, value).
 */
using UnityEngine;

public class WbVehicleWheelFriction 
{	
	#region Fritz Coef
	public static float[] mcForward = { 
										0.561f, 1.114f, 1.659f, 2.195f, 2.724f, 3.246f, 3.759f, 4.266f, 4.765f, 5.257f, 5.741f, 6.219f, 6.690f, 7.154f, 7.611f, 8.062f,
										8.506f, 8.944f, 9.376f, 9.801f, 10.223f, 10.636f, 11.044f, 11.443f, 11.839f, 12.229f, 12.614f, 12.990f, 13.363f, 13.731f, 14.095f, 14.452f,
										14.805f, 15.153f, 15.496f, 15.834f, 16.167f, 16.495f, 16.819f, 17.138f, 17.453f, 17.772f, 18.078f, 18.380f, 18.667f, 18.970f, 19.260f, 19.545f,
										19.826f, 20.103f
									   };
										
	public static float[] mcSideways = { 
										0.555f, 1.095f, 1.622f, 2.135f, 2.636f, 3.124f, 3.600f, 4.060f, 4.513f, 4.951f, 5.382f, 5.793f, 6.199f, 6.602f, 7.002f, 7.348f,
										7.723f, 8.096f, 8.419f, 8.782f, 9.101f, 9.403f, 9.779f, 10.026f, 10.322f, 10.695f, 10.921f, 11.157f, 11.465f, 11.807f, 12.005f, 12.202f,
										12.440f, 12.741f, 13.060f, 13.234f, 13.394f, 13.570f, 13.780f, 14.033f, 14.333f, 14.567f, 14.707f, 14.835f, 14.969f, 15.119f, 15.291f, 15.489f,
										15.714f, 15.966f
									     };

	/// <summary>
	/// Tangent scales for the start and end of the Hermite curve in getSpLineMax.
	/// </summary>
	public static float mcT0 = 0.9f;
    public static float mcT1 = 1.3f;																					

	#endregion
	
	#region Friction modifiers
	
	public static Vector2 getPeakValue( float[] coefs, float grip, float gripRange, float drift )
	{
		return getSpLineMax( 1.0f, getValue( coefs, grip*1.0f, 1.0f ), 1.0f + gripRange, getValue( coefs, drift, 1.0f + gripRange ) );
	}
	
    public static float getSlope( float[] coefs, float slip, float value )
    {
        // Works on value per unit slip, so slip must be nonzero. Below the first entry the slope
        // rises linearly to 50, and above the last it is fixed at length*50. Between them a binary
        // search finds x and y with coefs[x] < fx <= coefs[y].
        float fx = value / slip;

        if ( fx <= coefs[0] )
        {
            return Mathf.InverseLerp( 0, coefs[0], fx ) * 50;
        }

        if ( fx >= coefs[coefs.Length - 1] )
        {
            return coefs.Length * 50;
        }	

        int x = -1;
        int y = coefs.Length;
        int z;

        while ( y - x > 1 )
        {
            z = (x + y) >> 1;
            if ( coefs[z] < fx )
            {
                x = z;
            }
            else
            {
                y = z;
            }
        }

        float f1 = coefs[x];
        float f2 = coefs[y];

        float s1 = ( x + 1 ) * 50;
        float s2 = ( y + 1 ) * 50;
        // Interpolates linearly between the bracketing slopes, which inverts getValue for slopes
        // inside the table.
        float s = s1 + ( ( s2 - s1 ) / ( f2 - f1 ) * ( fx - f1 ) );

        return s;
    }

    public static float getValue( float[] coefs, float slope, float slip )
    {
        float fx;

        if ( slope <= 50 )
        {
            fx = ( coefs[0] * slope / 50 );
        }
        else if ( slope >= coefs.Length * 50 )
        {
            fx = coefs[coefs.Length - 1];
        }
        else
        {
            // Slope 125 gives i = 2, interpolating from coefs[1] at 100 to coefs[2] at 150. In
            // mcForward that is 1.114 + 0.545 * 0.5 = 1.3865 before scaling by slip.
            int i = (int)slope / 50;
			float s1 = i * 50;
			float s2 = ( i + 1 ) * 50;
            float f1 = coefs[i - 1];
            float f2 = coefs[i];
            fx = ( f1 + ( ( f2 - f1 ) / ( s2 - s1 ) * ( slope - s1 ) ) );            
        }

        return fx * slip;
    }

    private static Vector2 getSpLineMax( float slip0, float value0, float slip1, float value1 )
    {
        Vector2 max = new Vector2( 0, float.NegativeInfinity );

        Vector2 p0 = new Vector2( slip0, value0 );
        Vector2 p1 = new Vector2( slip1, value1 );

        float vslope = value0 / slip0;

        // The start tangent continues the line through the origin and the first point, since its y
        // is value0 * (slip1 - slip0) / slip0 before scaling; the end tangent is flat.
        float ff = ( 1.0f + ( ( slip1 - slip0 ) / ( slip1 - slip0 + 1 ) ) ) * mcT0;
        Vector2 v0 = new Vector2( slip1 - slip0, vslope * slip1 - value0 ) * ff;
        Vector2 v1 = new Vector2( slip1 - slip0, 0 ) * mcT1;
		
        // Takes ten samples per whole unit of slip span, with at least ten; gripRange 1 samples p
        // = 0, 0.1 ... 1. Sampling stops at the first drop, so the first local maximum is
        // returned.
        int sc = ((int)( slip1 - slip0 )) * 10;
        if ( sc < 10 )
        {
            sc = 10;
        }

        for ( int i = 0; i <= sc; i++ )
        {
            float p = (float)i;
            p /= sc;

            float p2 = p * p;
            float p3 = p2 * p;

            float coef1 = 2 * p3 - 3 * p2 + 1;
            float coef2 = -2 * p3 + 3 * p2;
            float coef3 = p3 - 2 * p2 + p;
            float coef4 = p3 - p2;

            Vector2 point = coef1 * p0 + coef2 * p1 + coef3 * v0 + coef4 * v1;
            if ( point.y >= max.y )
            {
                max = point;
            }
            else
            {
                break;
            }
        }
		
		return max;
    }
	#endregion
}
