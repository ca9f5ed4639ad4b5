// Stand-in for DOTween (Demigiant): Path, the curve of a DOPath tween. It runs from the target's
// position at start through the waypoints (straight segments or a Catmull-Rom curve) and is walked
// at constant speed: the eased time is a share of its length.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        public PathType type;
        public int subdivisionsXSegment;
        public Vector3[] wps;
        public float length;

        private Vector3[] _points;
        private readonly List<Vector3> _samples = new List<Vector3>();
        private readonly List<float> _distances = new List<float>();

        public Path(PathType type, Vector3[] waypoints, int subdivisionsXSegment)
        {
            this.type = type;
            this.subdivisionsXSegment = Math.Max(1, subdivisionsXSegment);
            wps = waypoints;
        }

        /// <summary>Lays the path from the start point; relative waypoints are offsets from it.</summary>
        internal void Build(Vector3 start, bool relative, bool closed)
        {
            var points = new List<Vector3> { start };
            foreach (var wp in wps)
            {
                points.Add(relative ? start + wp : wp);
            }
            if (closed)
            {
                points.Add(start);
            }
            _points = points.ToArray();
            _samples.Clear();
            _distances.Clear();
            _samples.Add(start);
            _distances.Add(0);
            int steps = type == PathType.Linear ? 1 : subdivisionsXSegment * 4;
            for (int segment = 0; segment < _points.Length - 1; segment++)
            {
                for (int step = 1; step <= steps; step++)
                {
                    var point = PointOnSegment(segment, (float) step / steps);
                    _distances.Add(_distances[_distances.Count - 1] + (point - _samples[_samples.Count - 1]).magnitude);
                    _samples.Add(point);
                }
            }
            length = _distances[_distances.Count - 1];
        }

        private Vector3 PointOnSegment(int segment, float t)
        {
            var p1 = _points[segment];
            var p2 = _points[segment + 1];
            if (type == PathType.Linear)
            {
                return p1 + (p2 - p1) * t;
            }
            var p0 = segment > 0 ? _points[segment - 1] : p1;
            var p3 = segment + 2 < _points.Length ? _points[segment + 2] : p2;
            float t2 = t * t;
            float t3 = t2 * t;
            return 0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t2 + (3 * p1 - p0 - 3 * p2 + p3) * t3);
        }

        /// <summary>The point at the given share (0 to 1) of the path's length.</summary>
        public Vector3 GetPoint(float perc)
        {
            if (_samples.Count == 1 || length <= 0)
            {
                return _samples[_samples.Count - 1];
            }
            float distance = Mathf.Clamp01(perc) * length;
            int index = _distances.BinarySearch(distance);
            if (index >= 0)
            {
                return _samples[index];
            }
            index = ~index;
            if (index >= _samples.Count)
            {
                return _samples[_samples.Count - 1];
            }
            float before = _distances[index - 1];
            float span = _distances[index] - before;
            float fraction = span > 0 ? (distance - before) / span : 1;
            return _samples[index - 1] + (_samples[index] - _samples[index - 1]) * fraction;
        }
    }
}
