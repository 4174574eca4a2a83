/*
 * Animates a 2D position as two independent MoveableFloat components. Callers set or start a move
 * on both axes together and must call OnUpdate each frame, after which Current combines the two
 * values.
 */
using System;
using UnityEngine;

namespace Utils
{
    public class MoveableVector2
    {
        private readonly MoveableFloat PositionX = new MoveableFloat(0);
        private readonly MoveableFloat PositionY = new MoveableFloat(0);

        /// <summary>
        /// A new Vector2 is built on each read from the two components' current values.
        /// </summary>
        public Vector2 Current => new Vector2(PositionX.Current, PositionY.Current);

        public void Set(Vector2 position)
        {
            PositionX.Set(position.x);
            PositionY.Set(position.y);
        }

        public void OnUpdate(float elapse)
        {
            PositionX.OnUpdate(elapse);
            PositionY.OnUpdate(elapse);
        }

        public void MoveWithConstTime(Vector2 position, float speed, Func<float, float> func, bool skipProcess)
        {
            PositionX.MoveToWithConstTime(position.x, speed, func, skipProcess);
            PositionY.MoveToWithConstTime(position.y, speed, func, skipProcess);
        }
    }
}
