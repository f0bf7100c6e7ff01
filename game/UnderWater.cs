using UnityEngine;

/// <summary>
/// Logs the underwater tint as 0 to 255 channel values, keeping alpha as a 0 to 1 fraction.
/// </summary>
public class UnderWater : MonoBehaviour
{
	Color						normalColor 		= new Color(0.5f, 0.5f, 0.5f, 0.5f);
	Color 						underWaterColor 	= new Color (0.22f, 0.65f, 0.77f, 0.5f);

	// Use this for initialization
	void Start ()
	{
		float[] channels 										= new float[4];

		//Declares and initializes array channels of length 4
		channels[0]                                             = underWaterColor.r * 255;
		// Example: 0.65 times 255 gives 165.75, so the values logged are not rounded to whole
		// numbers.
		channels[1]                                             = underWaterColor.g * 255;
		channels[2]                                             = underWaterColor.b * 255;
		channels[3]                                             = underWaterColor.a;

		//Displays array channels elements
		Debug.Log(channels[0] + " " + channels[1] + " " + channels[2] + " " + channels[3] + " ");
	}

	// Update is called once per frame
	void Update ()
	{

	}
}
