// Stand-in for XftWeapon's weapon trail (a renderer): it only keeps whether it is on.
using UnityEngine;

namespace XftWeapon
{
    public class XWeaponTrail : MonoBehaviour
    {
        public bool IsActive { get; private set; }

        public void Activate() { IsActive = true; }
        public void Deactivate() { IsActive = false; }
    }
}
