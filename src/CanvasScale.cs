/*
 * Picks the CanvasScaler match mode from the screen's aspect ratio compared with the design
 * resolution from GameViewUtils. Every frame it also publishes the canvas size in static
 * properties for other code to read.
 */
using UnityEngine;
using UnityEngine.UI;
using DisplayResolution;

public class CanvasScale:MonoBehaviour
{
	#region 公共属性2048-16:9
	public static float Canvas_Height{private set;get;}
	public static float Canvas_Width{private set;get;}
	#endregion

	public CanvasScale(){}

	void Awake(){

        float currentWidth = 0f;
        float currentHeight = 0f;
        
        currentWidth = Screen.width;
        currentHeight = Screen.height;
        
        // For a 16:9 design this is about 1.78. A 4:3 screen gives a currentRadio of about 1.33,
        // which is below it.
        float designRadio = GameViewUtils.GameDisplayWidth * 1.0f / GameViewUtils.GameDisplayHeigth * 1.0f;
        float currentRadio = currentWidth / currentHeight;
        CanvasScaler canvasScaler = ((RectTransform)transform).GetComponent<CanvasScaler>();
        if (currentRadio < designRadio)
        {
            // The screen is narrower than the design, so the canvas matches width and the full
            // design width stays visible. Wider screens match height instead.
            canvasScaler.matchWidthOrHeight = 0;
        }
        else
        {
            canvasScaler.matchWidthOrHeight = 1;
        }
    }


    void  Start(){
	}

	void Update(){

		if (Canvas_Height != ((RectTransform)transform).sizeDelta.x || Canvas_Width != ((RectTransform)transform).sizeDelta.y) {
			// Width comes from sizeDelta.x and Height from sizeDelta.y, so readers get the canvas
			// size in canvas units without needing a reference to it.
			Canvas_Width = ((RectTransform)transform).sizeDelta.x;
			Canvas_Height = ((RectTransform)transform).sizeDelta.y;
		}
	}
}
