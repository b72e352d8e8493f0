using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.Match3.Editor
{
    /// <summary>
    /// Runs the registered overlay draws (a brush's drag preview line) after each camera render,
    /// in the order added.
    /// </summary>
    public class EditorGLDrawer : MonoBehaviour
    {
        private static EditorGLDrawer _inst;

        public static EditorGLDrawer Inst
        {
            get
            {
                if (_inst == null)
                {
                    _inst = new GameObject("EditorGLDrawer").AddComponent<EditorGLDrawer>();
                }
                return _inst;
            }
        }

        private readonly List<Action> _draws = new List<Action>();

        public void Add(Action draw)
        {
            _draws.Add(draw);
        }

        public void Remove(Action draw)
        {
            _draws.Remove(draw);
        }

        private void OnRenderObject()
        {
            foreach (var draw in _draws.ToArray())
            {
                draw();
            }
        }
    }
}
