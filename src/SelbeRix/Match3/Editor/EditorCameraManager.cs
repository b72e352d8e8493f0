/*
 * Keeps the editor's list of camera rectangles in a singleton and reports each change through
 * events. EditorCamera.UpdateRect sets all four edges and then raises the rect-change event
 * through the manager, while the manager's add, remove and clear methods edit the list and
 * CurrentCamera before raising their own events.
 */
using System.Collections.Generic;

namespace SelbeRix.Match3.Editor
{
    public class EditorCamera
    {
        public int StartX;

        public int StartY;

        public int EndX;

        public int EndY;

        public void UpdateRect(int startx, int starty, int endx, int endy)
        {
            // All four edges are assigned before the notification, so listeners see the whole new
            // rect. Values are stored as given, and start is not required to be below end.
            StartX = startx;
            StartY = starty;
            EndX = endx;
            EndY = endy;
            SingletonBase<EditorCameraManager>.GetInstance().RaiseOnCameraRectChange(this);
        }
    }
    public class EditorCameraManager : SingletonBase<EditorCameraManager>, IEditorManagerBase
    {
        public EditorCamera CurrentCamera;

        private List<EditorCamera> _cameras = new List<EditorCamera>();

        /// <summary>
        /// ToArray builds a new array on each call, so changing the array does not alter the list,
        /// though the camera objects in it are shared.
        /// </summary>
        public EditorCamera[] Cameras => _cameras.ToArray();

        public event DelegateOnCameraAdd OnCameraAdd;

        public event DelegateOnCameraRemove OnCameraRemove;

        public event DelegateOnCameraClear OnCameraClear;

        public event DelegateOnCameraRectChange OnCameraRectChange;

        public event DelegateOnCameraClearCurrent OnCameraClearCurrent;

        public void Initialize()
        {
        }

        public EditorCamera AddCamera(int startX, int startY, int endX, int endY)
        {
            // The edges are set directly rather than through UpdateRect, so a new camera raises
            // only OnCameraAdd, not OnCameraRectChange.
            EditorCamera editorCamera = new EditorCamera();
            editorCamera.StartX = startX;
            editorCamera.StartY = startY;
            editorCamera.EndX = endX;
            editorCamera.EndY = endY;
            _cameras.Add(editorCamera);
            RaiseOnCameraAdd(editorCamera);
            return editorCamera;
        }

        public int GetCameraIdx(EditorCamera camera)
        {
            // Returns -1 when the camera is not in the list.
            return _cameras.IndexOf(camera);
        }

        public void RemoveCamera(EditorCamera camera)
        {
            // OnCameraRemove is raised even when the camera was not in the list.
            _cameras.Remove(camera);
            if (CurrentCamera == camera)
            {
                CurrentCamera = null;
            }
            RaiseOnCameraRemove(camera);
        }

        public void ClearCurrentCamera()
        {
            CurrentCamera = null;
            RaiseOnCameraClearCurrent();
        }

        public void Clear()
        {
            CurrentCamera = null;
            // Raises only OnCameraClear, not OnCameraRemove for each camera, so listeners must
            // drop all cameras on that one event.
            _cameras.Clear();
            RaiseOnCameraClear();
        }

        public void LoadDefault()
        {
        }

        public void Update()
        {
        }

        public void RaiseOnCameraAdd(EditorCamera camera)
        {
            // Each Raise method checks for subscribers first, so raising an event with none
            // attached does nothing.
            if (OnCameraAdd != null)
            {
                OnCameraAdd(camera);
            }
        }

        public void RaiseOnCameraRemove(EditorCamera camera)
        {
            if (OnCameraRemove != null)
            {
                OnCameraRemove(camera);
            }
        }

        public void RaiseOnCameraClear()
        {
            if (OnCameraClear != null)
            {
                OnCameraClear();
            }
        }

        public void RaiseOnCameraRectChange(EditorCamera camera)
        {
            if (OnCameraRectChange != null)
            {
                OnCameraRectChange(camera);
            }
        }

        public void RaiseOnCameraClearCurrent()
        {
            if (OnCameraClearCurrent != null)
            {
                OnCameraClearCurrent();
            }
        }
    }
}
