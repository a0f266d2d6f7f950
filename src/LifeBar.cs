/*
 * Draws a row of life icons under this UI element and keeps them and a recharge meter in step with
 * the player controller. Start builds five icons. Update then polls the controller each frame: it
 * sets the recharge image's opacity, scales it vertically by the recharge amount, and re-tints the
 * icons only when the life count changes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LifeBar : MonoBehaviour {
    public Texture2D LifeBarTexture;
    public List<Color> ColorList;
	// Use this for initialization
	void Start ()
	{
		setNumberOfLifes (5);
	}

    private List<Image> images = new List<Image>();
	/// <summary>
	/// Creates one Image child per life, colored ColorList[i], placed side by side and centered.
	/// For example, a height of 20 gives a width of 60 and five icons at x = -120, -60, 0, 60, 120.
	/// ColorList needs at least as many entries as lifes.
	/// </summary>
	public void setNumberOfLifes(int lifes)
	{
        RectTransform rTransform = GetComponent<RectTransform>();
        float width = rTransform.rect.height*3;
        float xDist = width * 0;
        float xOff = -(width + xDist) * 0.5f * lifes + (width + xDist)*0.5f;
        for (int i = 0; i < lifes; i++)
        {
            Sprite mySprite = Sprite.Create(LifeBarTexture, new Rect(0, 0, LifeBarTexture.width, LifeBarTexture.height), new Vector2(0.5f, 0.5f));
            GameObject o = new GameObject();
            o.AddComponent<Image>();
            o.GetComponent<Image>().sprite = mySprite;
            o.GetComponent<Image>().color = ColorList[i];
            images.Add(o.GetComponent<Image>());
            o.transform.parent = transform;
            o.transform.localPosition = new Vector3(xOff + (width+xDist)*i, 0, 0);
            o.GetComponent<RectTransform>().sizeDelta = new Vector2(width,rTransform.rect.height);
        }
	}
	
    public PlayerController playerController;
    /// <summary>
    /// Starts at 5 to match Start, so the icons keep their ColorList alpha until the count first
    /// changes.
    /// </summary>
    int lastLife=5;
	// Update is called once per frame
	void Update () {
        if (playerController.speedMultiplyer > 1)
        {
            Color c = LifeRechargeInner.color;
            c.a = 1;
            LifeRechargeInner.color = c;
        }
        else
        {
            Color c = LifeRechargeInner.color;
            c.a = 0.4f;
            LifeRechargeInner.color = c;
        }
        LifeRechargeInner.rectTransform.localScale=new Vector3(1,playerController.HealthRecharge,1);
        if (lastLife != playerController.Lifes)
        {
            lastLife = playerController.Lifes;
            
            for (int i = 0; i < images.Count; i++)
            {
                images[i].color = new Color(images[i].color.r, images[i].color.g, images[i].color.b, 0.1f);
            }
            
            for (int i = 0; i < lastLife; i++)
            {
                images[i].color = new Color(images[i].color.r, images[i].color.g, images[i].color.b, 0.8f);
            }
        }
	}

    public Image LifeRecharge;
    public Image LifeRechargeInner;
}
