using UnityEngine;

namespace AFramework.UI
{
    /// <summary> Base of the menus, popups and UI singletons. </summary>
    public class UIBehaviour : MonoBehaviour
    {
    }
}
