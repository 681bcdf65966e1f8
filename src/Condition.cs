using UnityEngine;

/// <summary>
/// Script of the Condition scene, which holds the settings that Result reads and where Result
/// sends the user back.
/// </summary>
public class Condition : MonoBehaviour
{
    public static bool flag_initialized;
    public static bool flag_refine;
    public static bool flag_english;

    void Start()
    {
        flag_initialized = true;
    }
}
