/*
 * Lets the player sign on a RawImage by painting a brush shader into a temporary RenderTexture,
 * and stores, uploads and reloads signatures as PNG files. A drag paints only while exactly one
 * drag is active. Each point is converted to a UV within the image, blitted into the texture and
 * recorded in uvPath, so SimulateSign can replay the stroke later. SaveTexture reads the texture
 * back, encodes it as PNG, writes it locally and sends it to the server. LoadTexture prefers the
 * local file and otherwise fetches the image from the server and caches it. Awake must run before
 * Start, which uses the image and shader it finds.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using SelbeRix;
using SelbeRix.Network;
using SelbeRix.Config;

public delegate void DragCallback();
public delegate void DraggingCallback(Vector2 screenPos);
public delegate void LoadTextureCallback(Texture texture);

//用于玩家签名
public class SignatureTool : MonoBehaviour , IDragHandler ,IEndDragHandler , IBeginDragHandler
{

    //签名存储的路径
    private string path;
    //是否可以绘制
    public bool couldPaint = true;
    //回调函数
    private DragCallback beginDragCallback;
    private DragCallback endDragCallback;
    private DraggingCallback draggingCallback;

    /// <summary>
    /// Any shader assigned in the inspector is replaced in Awake by the one loaded from Resources.
    /// </summary>
    [SerializeField]
    private Shader brushShader;
    //画笔指定材质
    [SerializeField]
    private Texture brushTex;
    //画笔作为画笔贴图使用的材质
    private Material brushMat;
    //画笔画在该rt上
    private RenderTexture rt;
    private RawImage image;
    //画笔的大小
    private float brushSize = 30;
    //插值大小
    private float lerpSize ;
    //鼠标的位置将影响画笔的UV坐标  
    private Vector2 lastPos;
    //摄像机
    private Camera guiCam;
    private Transform canvas;

    /// <summary>
    /// UV of every painted stamp, in order. ResetSignature clears it, and each InitBrush call
    /// replaces it with a new list.
    /// </summary>
    private List<Vector2> uvPath;

    public RenderTexture CurrentTexture {
        get
        {
            return rt;
        }
    }

    public List<Vector2> UVPath
    {
        get
        {
            return uvPath;
        }
    }

    

    public void Awake(){

        path = AssetPathDefine.ArchivesPath + "/signature";
        touchCount = new List<bool>();
        // Needs scene objects named GuiCamera and Canvas; if GuiCamera is missing, Find returns
        // null and the GetComponent call throws.
        guiCam = GameObject.Find("GuiCamera").GetComponent<Camera>();
        canvas = GameObject.Find("Canvas").transform;
        image = GetComponent<RawImage>();
        brushShader = Resources.Load<Shader>("Shader/Signature");
    }

    /// <summary>
    /// 注册回调
    /// </summary>
    /// <param name="begin"></param>
    /// <param name="end"></param>
    /// <param name="dragging"></param>
    public void RegisterCallback(DragCallback begin, DragCallback end, DraggingCallback dragging)
    {
        beginDragCallback = begin;
        endDragCallback = end;
        draggingCallback = dragging;
    }

    public void Start () 
	{
        // The render texture matches the image's sizeDelta in pixels, truncated to int, with a
        // 24-bit depth buffer.
        rt = RenderTexture.GetTemporary((int)image.rectTransform.sizeDelta.x, (int)image.rectTransform.sizeDelta.y, 24);

        image.texture = rt;
        //新建一个材质
        InitBrush();
        // Sets the brush UV outside the 0–1 range that Paint produces before the first blit fills
        // rt.
        brushMat.SetVector("_UV", new Vector2(-1, -1));
        //将材质画上默认的RT上  
        Graphics.Blit(null, rt, brushMat);	
	}

    private void OnDestroy()
    {
        // Temporary textures go back to Unity's pool rather than being destroyed, while the
        // material made with new Material is destroyed.
        if (rt != null)
        {
            RenderTexture.ReleaseTemporary(rt);
            rt = null;
        }
        if (brushMat != null)
        {
            Destroy(brushMat);
        }
    }

    private void InitBrush()
    {
        brushMat = new Material(brushShader);
        brushMat.SetTexture("_BrushTex", brushTex);
        brushMat.SetFloat("_Size", brushSize);
        brushMat.SetColor("_Color", Color.black);
        // The integer sum is halved before the float divide. A 64×64 brush texture with size 30
        // gives 64 / 30 ≈ 2.13 screen pixels between interpolated stamps.
        lerpSize = (brushTex.width + brushTex.height) /2 / brushSize;
        uvPath = new List<Vector2>();
    }
    /// <summary>
    /// 需要插值PaintIn到rt上，才不会生成锯齿
    /// </summary>
    /// <param name="point"></param>
    private void LerpPaint(Vector2 point)
    {
        Paint(point);
        // Vector2.zero marks the start of a stroke, so the first point has nothing to interpolate
        // from. A touch at exactly (0, 0) is treated the same way.
        if (lastPos == Vector2.zero)
        {
            lastPos = point;
            return;
        }

        float dis = Vector2.Distance(point, lastPos);
        if (dis > lerpSize)
        {
            Vector2 dir = (point - lastPos).normalized;
            // Fills the gap with evenly spaced stamps. A 10-pixel jump with lerpSize 2.13 adds 4
            // stamps, at about 2.1, 4.3, 6.4 and 8.5, besides the endpoint painted first.
            int count = (int)(dis / lerpSize);
            for (int i = 0; i < count; i++)
            {
                Vector2 lerpPos = lastPos + dir * (i + 1) * lerpSize;
                Paint(lerpPos);
            }
        }
        lastPos = point;
    }

    private void Paint(Vector2 pos)
    {
        // Pointer and image position are both scaled from screen pixels into CanvasScale's
        // reference size. The UV is the pointer's offset from the image pivot, as projected by
        // guiCam, divided by the image's sizeDelta.
        float post_x = pos.x / Screen.width;
        float post_y = pos.y / Screen.height;
        Vector2 cur_pos = new Vector2(CanvasScale.Canvas_Width * post_x, CanvasScale.Canvas_Height * post_y);
        // Points outside the image rect are neither painted nor recorded.
        if (RectTransformUtility.RectangleContainsScreenPoint(image.rectTransform, TransPos(pos)))
        {
            Vector2 image_pos = guiCam.WorldToScreenPoint(image.rectTransform.position);
            image_pos = new Vector2(CanvasScale.Canvas_Width * (image_pos.x / Screen.width), CanvasScale.Canvas_Height * (image_pos.y / Screen.height));
            Vector2 imange_size = image.rectTransform.sizeDelta;
            Vector2 UV = new Vector2((cur_pos.x - image_pos.x) / imange_size.x, (cur_pos.y - image_pos.y) / imange_size.y);
            //接受鼠标的UV坐标
            brushMat.SetVector("_UV", UV);
            uvPath.Add(UV);
            // Blits rt onto itself through the brush, so each stamp lands on top of earlier
            // strokes.
            Graphics.Blit(rt, rt, brushMat);
        }

    }

    /// <summary>
    /// Replays a stored UV directly: it skips the screen conversion and adds nothing to uvPath.
    /// </summary>
    private void SimulatePaint(Vector2 pos)
    {
        brushMat.SetVector("_UV", pos);
        Graphics.Blit(rt, rt, brushMat);
    }

    public void LoadSelfTexture(int id)
    {
        LoadTexture(id, (texture) =>
        {
            image.texture = texture;
        });
    }

    public void SimulateSign(List<Vector2> path, System.Action callback)
    { 
        StartCoroutine(Simulate(path,callback));
    }

    /// <summary>
    /// Waits one frame, stamps the whole path within a single frame, then waits one second before
    /// calling callback, which must not be null.
    /// </summary>
    public IEnumerator Simulate(List<Vector2> path,System.Action callback)
    {
       
        yield return null;
        for (int i = 0; i < path.Count; i++)
        {
            SimulatePaint(path[i]);
        }
        yield return new WaitForSeconds(1f);
        callback();
    }

    /// <summary>
    /// Empties the recorded path at once, then ClearRT fades the image out and swaps in a fresh
    /// texture.
    /// </summary>
    public void ResetSignature()
    {
        if (uvPath != null) { uvPath.Clear(); } ;
        StartCoroutine(ClearRT());
       
    }

    /// <summary>
    /// Reaches the same blank state as ResetSignature, but synchronously and without clearing
    /// uvPath. It creates the brush material if InitBrush has not run yet.
    /// </summary>
    public void ResetImmediately()
    {
        if (rt != null) { RenderTexture.ReleaseTemporary(rt); }
        image.texture = null;
        image.color = Color.white;
        rt = RenderTexture.GetTemporary((int)image.rectTransform.sizeDelta.x, (int)image.rectTransform.sizeDelta.y, 24);
        image.texture = rt;

        if (brushMat == null)
        {
            InitBrush();
        }

        brushMat.SetVector("_UV", new Vector2(-1, -1));
        //将材质画上默认的RT上  
        Graphics.Blit(null, rt, brushMat);
    
    }

    private IEnumerator ClearRT()
    {
        // The old texture is released once the 0.2 s fade has run, and white is restored only 0.1
        // s after the image is cleared.
        image.DOColor(Color.clear, 0.2f);
        yield return new WaitForSeconds(0.2f);
        if (rt != null) { RenderTexture.ReleaseTemporary(rt); rt = null; }
        image.texture = null;
        yield return new WaitForSeconds(0.1f);
        image.color = Color.white;
        rt = RenderTexture.GetTemporary((int)image.rectTransform.sizeDelta.x, (int)image.rectTransform.sizeDelta.y, 24);
        image.texture = rt;
        brushMat.SetVector("_UV", new Vector2(-1, -1));
        //将材质画上默认的RT上  
        Graphics.Blit(null, rt, brushMat);
    }



    /// <summary>
    /// 保存贴图到服务器
    /// </summary>
    public void SaveTexture(int id)
    {
        // ReadPixels copies from the active render texture, so rt must be made active first. It is
        // left active afterwards.
        RenderTexture.active = rt;

        Texture2D texture = new Texture2D(rt.width, rt.height);
        texture.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        texture.Apply();

        byte[] bytes = texture.EncodeToPNG();
        

        PBPermitPicData currentPic = new PBPermitPicData() { user_id = SelbeRix.LogicSingleton<SelbeRix.PlayerLogic>.GetInstance().PlayerData.account.user_id, permit_id = id, data = bytes };
        // The PNG is written locally before the upload is requested, and the server's result is
        // only logged.
        SaveTextureToLocal(currentPic);
        PerformanceHelper.Begin("proPlayerPicData");
        NetworkModule.Instance.ReqPermitPicOperator(EUserPicOperatorType.UPO_Set, id, currentPic, (result) =>
        {
            PerformanceHelper.End("proPlayerPicData");

            LuaFramework.Util.Log("Success");
        });
    }

    private void SaveTextureToLocal(PBPermitPicData data)
    {

        // Files are keyed by permit id alone, so saving the same id again writes to the same file.
        string fullPath = path + "/" +  data.permit_id.ToString()+ ".png";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        using (FileStream fileStream = File.Open(fullPath, FileMode.OpenOrCreate))
        {
            BinaryWriter writer = new BinaryWriter(fileStream);
            // BinaryWriter.Write(byte[]) writes the raw bytes with no length prefix, so the file
            // holds plain PNG data.
            writer.Write(data.data);
        }
    }

    public void LoadTexture(int id, LoadTextureCallback callback)
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        // The local cache is checked first, and the server is asked only when no file exists.
        string fullPath = path + "/" + id.ToString() + ".png";
        //如果本地有，直接在本次拉取
        if (File.Exists(fullPath))
        {
            StartCoroutine(Load(fullPath, callback));
        }
        else
        {
            PerformanceHelper.Begin("proPlayerPicData");
            NetworkModule.Instance.ReqPermitPicOperator(EUserPicOperatorType.UPO_Get, id, null, (result) =>
            {
                PerformanceHelper.End("proPlayerPicData");
                PBPlayerPicDataResponse response = result.DeserializeReceiveData<PBPlayerPicDataResponse>();
                PBPermitPicData data = response.pic_data;
                
                // A response for a different permit id is logged and dropped, and callback is not
                // called.
                if (data.permit_id == id)
                {
                    // LoadImage replaces this initial size with the PNG's own dimensions.
                    Texture2D texture  = new Texture2D((int)image.rectTransform.sizeDelta.x, (int)image.rectTransform.sizeDelta.y);
                    texture.LoadImage(data.data);
                    if (callback != null)
                    {
                        callback(texture);
                    }
                    SaveTextureToLocal(data);
                }
                else
                {
                    LuaFramework.Util.LogError("different permit id ! ");
                }
            });
        }
    }

    private IEnumerator Load(string fullPath, LoadTextureCallback callback)
    {
        WWW www = new WWW("file:///" + fullPath);
        yield return www;
        if (callback != null)
        {
            callback(www.texture);
        }
    }

    //将指针的屏幕坐标转换为世界坐标
    public Vector2 TransPos(Vector2 target)
    {
        return guiCam.ScreenToWorldPoint(target);
    }

    #region drag event

    /// <summary>
    /// Counts active drags: OnBeginDrag adds an entry and OnEndDrag removes one. OnDrag paints only
    /// when exactly one is active, so a second finger pauses drawing.
    /// </summary>
    List<bool> touchCount;
    public void OnDrag(PointerEventData eventData)
    {
        if (touchCount.Count == 1)
        { 
          // The dragging callback gets the world position from TransPos, while LerpPaint takes the
          // raw screen position.
          Vector2 pos = TransPos(eventData.position);
          LerpPaint(eventData.position);
          if (draggingCallback != null)
          {
              draggingCallback(pos);
          }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        touchCount.RemoveAt(0);
        if (endDragCallback != null)
        {
            endDragCallback();
        }
        // Resetting lastPos starts the next stroke fresh instead of joining it to this one.
        lastPos = Vector2.zero;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        touchCount.Add(true); 
        //提示该玩家
        if (beginDragCallback != null)
        {
            beginDragCallback();
        }
    }
    #endregion

}
