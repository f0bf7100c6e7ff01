// Stand-in for the TimedTrailRenderer script (not served): a plain component; the game only switches its enabled flag, nothing is rendered.
using UnityEngine;

public class TimedTrailRenderer : MonoBehaviour { }
