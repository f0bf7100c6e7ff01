// Stand-in for the camera image effects GlowEffect, MotionBlur, NoiseEffect, BlurEffect, PP_Vignette and PP_Raindrops (not served): plain components; only their enabled flag matters, nothing is rendered.
using UnityEngine;

public class GlowEffect : MonoBehaviour { }
public class MotionBlur : MonoBehaviour { }
public class NoiseEffect : MonoBehaviour { }
public class BlurEffect : MonoBehaviour { }
public class PP_Vignette : MonoBehaviour { }
public class PP_Raindrops : MonoBehaviour { }
