using UnityEngine;

namespace AFramework.UI
{
    /// <summary>
    /// Base of the game's menus.
    /// </summary>
    public class UIBehaviour : MonoBehaviour
    {
    }
}
