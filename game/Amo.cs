/*
 * Tracks a clip of rounds shown as toggles and plays the shot, empty and reload sounds. The count
 * starts at zero, so firing fails until a clip reload sets it to the toggle count, either at once
 * or after the timed progress in Update. A missed shot with rounds left sets reloadRequired, which
 * blocks firing until reload() clears it. A miss on the last round shows the reload panel instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class Amo : MonoBehaviour
{
	public List<UIToggle> bullets;
	public UISpringPanel reloadPanel;
	public UISpringPanel reloadingPanel;
	public UISlider reloadProgres;

	public UITweenable amoPanel;
	public UITweenable reloadShape;
	public UITweenable reloadShapePC;
	
	public AudioClip shotClip;
	public AudioClip emptyClip;
	public AudioClip reloadClip;
	
	private int amoCnt;
	private bool reloadingAmoClip = false;
	private float reloadinStart;
	public float reloadTime = 5f;
	private bool reloadRequired = false;
	
	void Start ()
	{
		// Reversed once so that render lights toggles starting from the end of the inspector list.
		bullets.Reverse ();
		amoPanel.colapse ();
		reloadPanel.colapse ();
		reloadShape.gameObject.SetActive(false);
		// The original shape is hidden and the field swapped, so every later expand and colapse
		// acts on the PC shape.
		reloadShape = reloadShapePC;
	}
	
	public bool OnShoot(bool isWinHit){
		if(amoCnt > 0 && ! reloadRequired ){
			amoCnt--;
			audio.PlayOneShot(shotClip);
			if(!isWinHit){
				if( amoCnt > 0 ){
					reloadRequired = true;
					reloadShape.expand(false);
				}else{
					reloadPanel.expand ();
				}
			}
			render();
			return true;
		}else{
			audio.PlayOneShot(emptyClip);
		}
		return false;
	}
	
	public void reloadAmoClip (bool now)
	{
		amoPanel.expand (false);
		reloadPanel.colapse ();
		audio.PlayOneShot(reloadClip);
		
		if (now)
		{
			OnReloadeDone ();
		}
		else
		{
			reloadingPanel.expand ();
			reloadingAmoClip = true;
			reloadinStart = Time.time;
		}
	}
	
	public void reload ()
	{
		audio.PlayOneShot(reloadClip);
		reloadRequired = false;
		reloadShape.colapse();
		render ();
	}
	
	
	private void OnReloadeDone ()
	{
		reloadingAmoClip = false;
		amoCnt = bullets.Count;
		reloadingPanel.colapse ();
		render ();
	}
	
	private void OnShake ()
	{
		if (amoCnt <= 0)
		{
			reloadAmoClip (false);
		}
	}
	
	private void render ()
	{
		int index = 0;
		foreach (UIToggle bullet in bullets)
		{
			updateColor (bullet, index);
			bullet.value = index < amoCnt; 
			index++;
		}
	}
	
	private void updateColor (UIToggle bullet, int index)
	{
		Color spriteColor = bullet.activeSprite.color;
		// Marks the next round to fire: with 3 rounds, indices 0 to 2 are on and index 2 turns
		// green, unless a reload is pending.
		Color color = ((index == amoCnt-1) && !reloadRequired) ? Color.green : Color.white;
		
		color.a = spriteColor.a;
		
		bullet.activeSprite.color = color;
	}
	
	void Update () 
	{
		if (reloadingAmoClip)
		{
			// With reloadTime 5 and 2.5 s elapsed this is 0.5; the clamp makes it exactly 1 once
			// time runs out, which ends the reload.
			reloadProgres.value = Mathf.Clamp01 ((Time.time - reloadinStart) / reloadTime); 
			if (reloadProgres.value == 1) OnReloadeDone ();
		}
	}
}
