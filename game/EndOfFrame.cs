/*
 * Sets a GameObject's active state after the frame has finished rendering when this component is
 * active, and at once otherwise, because an inactive object cannot run coroutines.
 */
using UnityEngine;
using System.Collections;

public class EndOfFrame : MonoBehaviour
{
    public void SetActiveAtEndOfFrame(GameObject go, bool state)
    {
        if (NGUITools.GetActive(this))
        {
            StartCoroutine(SetActiveAtEndOfFrameCoroutine(go, state));
        }
        else
        {
            NGUITools.SetActive(go, state);
        }
    }

    IEnumerator SetActiveAtEndOfFrameCoroutine(GameObject go, bool state)
    {
        yield return new WaitForEndOfFrame();
        NGUITools.SetActive(go, state);
    }
}
