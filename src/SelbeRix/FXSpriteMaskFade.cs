/*
 * Fades a renderer by driving the shader float "_FadeValue" over Duration seconds after Delay,
 * using a material built from the "Custom/SpriteMaskFade" shader. Awake removes the component if
 * there is no renderer or the shader is missing; otherwise it records the renderer's current
 * material and sets up the fade material. BeginAnimation starts the run, and Update advances it
 * each frame. On the frame after the run ends, Update restores the recorded material, invokes the
 * callback, and hides the renderer when Reverse is set.
 */
using UnityEngine;

namespace SelbeRix {

// 通过将一个名为 "_FadeValue" 的浮点变量传到shader来控制显示的区域
public class FXSpriteMaskFade : MonoBehaviour
{
	[Tooltip("播放时间")]
	public float Duration;
	[Tooltip("延迟时间")]
	public float Delay;
	[Tooltip("速度曲线")]
	public AnimationCurve Curve;
	[Tooltip("噪声纹理")]
	public Texture2D NoiseTex;
	[Tooltip("遮罩纹理")]
	public Texture2D MaskTex;
	[Tooltip("是否反向")]
	public bool Reverse;

	[Tooltip("遮罩纹理Tiling")]
	public Vector2 TilingOfMaskTex = Vector2.one;

	// 一下属性可选

	[Tooltip("颜色")]
	public Color Color = Color.white;
	[Range(0.001f, 0.1f), Tooltip("颜色")]
	public float BorderSize = 0.05f;
	[Range(1.0f, 10.0f), Tooltip("边缘规则程度")]
	public float MessFactor = 2.0f;

	private Material _mat;
	private System.Action _callback;
	private Material _savedMat;
	private float _pastDuration;
	private bool _useSharedMat;
	private bool _animing;
	private bool _start;

	Material Mat
	{
		get
		{
			// The material is created lazily and stays null if the shader cannot be found.
			if (_mat == null)
			{
				var shader = Shader.Find("Custom/SpriteMaskFade");
				if (shader != null)
				{
					_mat = new Material(shader);
				}
			}
			return	_mat;
		}
	}

	void Awake()
    {
        var rend = GetComponent<Renderer>();
		if (rend == null)
        {
			Destroy(this);
			return;
        }

		var mat = Mat;
		if (mat == null)
		{
			Destroy(this);
			return;
		}

		// The shared material is preferred; the flag remembers which property Update should
		// restore through.
		_savedMat = rend.sharedMaterial;
        if (_savedMat == null)
        {
			_savedMat = rend.material;
			_useSharedMat = false;
        }
		else
		{
			_useSharedMat = true;
		}

		_pastDuration = 0f;

		// Keeps the progress division in Update from dividing by zero.
		if (Duration < float.Epsilon)
		{
			Duration = float.Epsilon;
		}

		mat.SetTexture("_NoiseTex", NoiseTex);
		mat.SetTexture("_MaskTex", MaskTex);
		mat.SetColor("_Color", Color);
		mat.SetFloat("_BorderSize", BorderSize);
		mat.SetFloat("_MessFactor", MessFactor);
		mat.SetFloat("_MaskTexTilingU", TilingOfMaskTex.x);
		mat.SetFloat("_MaskTexTilingV", TilingOfMaskTex.y);
        // Starts at the end value, which BeginAnimation then flips to the start value.
        Mat.SetFloat("_FadeValue", Reverse ? 0 : 1);

		rend.material = mat;

		_animing = true;
	}

	public void BeginAnimation(System.Action callback = null)
    {
		var rend = GetComponent<Renderer>();
		if (rend != null)
		{
			rend.enabled = true;
			rend.material = Mat;
		}

		Mat.SetFloat("_FadeValue", Reverse ? 1 : 0);
		_pastDuration = 0f;
		_animing = true;
		_start = true;

		_callback = callback;
    }

	public void SetEndState()
	{
		Mat.SetFloat("_FadeValue", Reverse ? 0 : 1);

		// Matches Update's completion step, which also disables the renderer when Reverse is set.
		if (Reverse && transform != null)
        {
			var rend = GetComponent<Renderer>();
			if (rend != null)
			{
				rend.enabled = false;
			}
		}
    }

	void Update()
	{
		if (!_start)
		{
			return;
		}

		// Runs one frame after progress reaches 1, because _animing is cleared in that same frame.
		if (!_animing)
		{
			var rend = GetComponent<Renderer>();

			if (_savedMat != null && rend != null)
			{
				if (_useSharedMat)
				{
					rend.sharedMaterial = _savedMat;
				}
				else
				{
					rend.material = _savedMat;
				}
			}

			if (_callback != null)
			{
				_callback();
			}

			_start = false;

			if (Reverse && rend != null)
			{
				rend.enabled = false;
			}

			return;
		}

		_pastDuration += Time.deltaTime;
		if (_pastDuration < Delay)
		{
			return;
		}

		// With Delay 0.5, Duration 2 and 1.0 s elapsed, progress is 0.25, so Reverse writes 0.75.
		var progress = (_pastDuration - Delay) / Duration;
		if (progress >= 1)
		{
			progress = 1;
			_animing = false;
		}

		Mat.SetFloat("_FadeValue", Reverse ? 1 - progress : progress);
	}

	void OnDestroy()
	{
		// Destroys only the material this component created, not the saved one.
		if (_mat != null)
		{
			Destroy(_mat);
			_mat = null;
		}
	}
}

}
