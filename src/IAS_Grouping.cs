using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class IAS_Grouping
{
    /// <summary>
    /// The screen ID that will me mapped to the group of SlotIDs.
    /// </summary>
    public int ScreenID { get; set; }

    /// <summary>
    /// Maps one screen ID to its slot IDs. The list starts empty, not null.
    /// </summary>
    private List<string> _SlotIDs = new List<string>();
    /// <summary>
    /// Slot Lists.
    /// </summary>
    public List<string> SlotIDs { get { return _SlotIDs; } set { _SlotIDs = value; } }

}
