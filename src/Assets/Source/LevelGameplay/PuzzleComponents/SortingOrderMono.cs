/*
 * When the object starts, moves its renderer onto the Gameplay sorting layer.
 */
using Utils;
using UnityEngine;

namespace GameLogic
{
    public class SortingOrderMono : MonoBehaviour
    {
        void Start()
        {
            var renderer = GetComponent<Renderer>();
            renderer.sortingLayerName = "Gameplay";
        }
    }
}
