/*
 * Abstract MonoBehaviour base that gives derived components a settable float opacity override.
 */
using UnityEngine;

public abstract class CleanUIOpacityOverride : MonoBehaviour
{
    public float OpacityOverride { get; set; }
}
