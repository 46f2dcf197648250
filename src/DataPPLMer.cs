/*
 * Static array of DataFormPPLMer rows; it is null until other code assigns it.
 */
using UnityEngine;

public class DataPPLMer
{
    public static DataFormPPLMer[] list;
}
