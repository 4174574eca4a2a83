/*
 * Animates a 3D position as three independent MoveableFloat components that are set, moved and
 * updated together. While a move runs, MoveableVector3Imp adds an offset on top of the animated
 * position: the impulse vector scaled by Helper.Impulse of the X component's progress. Once X
 * stops moving, it returns the plain position.
 */
using System;
using UnityEngine;

namespace Utils
{
    public class MoveableVector3
    {
        /// <summary>
        /// Protected so that the subclass can read the X axis's movement state and progress.
        /// </summary>
        protected readonly MoveableFloat PositionX = new MoveableFloat(0);
        private readonly MoveableFloat PositionY = new MoveableFloat(0);
        private readonly MoveableFloat PositionZ = new MoveableFloat(0);

        public Vector3 Current => GetCurrent();

        protected virtual Vector3 GetCurrent()
        {
            return new Vector3(PositionX.Current, PositionY.Current, PositionZ.Current);
        }

        public void Set(Vector3 position)
        {
            PositionX.Set(position.x);
            PositionY.Set(position.y);
            PositionZ.Set(position.z);
        }

        public void OnUpdate(float elapse)
        {
            PositionX.OnUpdate(elapse);
            PositionY.OnUpdate(elapse);
            PositionZ.OnUpdate(elapse);
        }

        public void MoveWithConstTime(Vector3 position, float speed, Func<float, float> func, bool skipProcess = false)
        {
            PositionX.MoveToWithConstTime(position.x, speed, func, skipProcess);
            PositionY.MoveToWithConstTime(position.y, speed, func, skipProcess);
            PositionZ.MoveToWithConstTime(position.z, speed, func, skipProcess);
        }
    }

    public class MoveableVector3Imp : MoveableVector3
    {
        private Vector3 Imp;

        protected override Vector3 GetCurrent()
        {
            // X's progress stands in for the whole move, so the offset is applied only while X is
            // moving.
            if (PositionX.IsMoving)
                return base.GetCurrent() + Helper.Impulse(PositionX.Alpha) * Imp;

            return base.GetCurrent();
        }

        public void MoveWithConstTime(Vector3 position, Vector3 imp, float speed, Func<float, float> func,
            bool skipProcess = false)
        {
            // Stored before the move starts, so GetCurrent uses this impulse from the first frame
            // of the move.
            Imp = imp;
            MoveWithConstTime(position, speed, func, skipProcess);
        }
    }
}
