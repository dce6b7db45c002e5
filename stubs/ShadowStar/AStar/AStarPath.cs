// Stand-in for ShadowStar's ShadowStar.AStar.AStarPath<T>: the steps of a found path, start excluded, goal last.
using System.Collections.Generic;

namespace ShadowStar.AStar
{
    public class AStarPath<T>
    {
        private readonly List<T> steps = new List<T>();

        public bool Reachable { get; internal set; }

        public int Count => steps.Count;

        public T Get(int index)
        {
            return steps[index];
        }

        public void Add(T step)
        {
            steps.Add(step);
        }

        internal void Clear()
        {
            steps.Clear();
            Reachable = false;
        }

        internal void Reverse()
        {
            steps.Reverse();
        }
    }
}
