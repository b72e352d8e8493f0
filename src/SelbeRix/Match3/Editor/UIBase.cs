/*
 * Base class for the editor's UI panels. Init parents the panel under the editor UI root, creating
 * that root first if it is missing, and stretches the panel to fill it. UIWaitInstructor is a
 * yield instruction that keeps a coroutine waiting while its _keepWaiting flag is true.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Networking;
using SelbeRix.Common;
namespace SelbeRix.Match3.Editor
{
	public class UIWaitInstructor : CustomYieldInstruction
	{
		public bool _keepWaiting = false;
		public override bool keepWaiting
		{
			get
			{
				return _keepWaiting;
			}
		}
	}

    public class UIBase:MonoBehaviour
    {
		public UIWaitInstructor _waitInstructor = null;
		/// <summary>
		/// Each read creates a new waiting instruction and replaces _waitInstructor. A waiter is
		/// released by setting _keepWaiting to false on the instance it was handed, which
		/// _waitInstructor holds only until the next read.
		/// </summary>
		public UIWaitInstructor WaitInstructor
		{
			get
			{
				_waitInstructor = new UIWaitInstructor();
				_waitInstructor._keepWaiting = true;
				return _waitInstructor;
			}
		}

        private static string _s_levelsFolder = "/levels/st/";
        private static string _s_levelsABTestFolder = "/levels/ab_test/";

        private string[] _folders = new string[] { _s_levelsFolder, _s_levelsABTestFolder };
        public string[] Folders
        {
            get
            {
                return _folders;
            }
        }

        public void Init ()
        {
			RectTransform _rectTran = GetComponent<RectTransform>();
            if(EditorUIMgr.GetInstance().ui_root == null)
			{
                EditorUIMgr.GetInstance().InitUIManager();
            }
			_rectTran.SetParent(EditorUIMgr.GetInstance().ui_root.transform);
			_rectTran.localPosition = Vector3.zero;
			_rectTran.localScale = Vector3.one;
			_rectTran.localRotation = Quaternion.identity;
			_rectTran.offsetMax = Vector2.zero;
			_rectTran.offsetMin = Vector2.zero;
		}

        void Update()
        {

        }
    }
}
