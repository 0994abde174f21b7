/*
 * Shows the player's health on a slider and switches the fill sprite to the blank sprite once
 * health drops below 1.
 */
using System;
using Assets.Scripts.Character;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Slider))]
public class HealthBarVisual : MonoBehaviour
{
	[SerializeField] private Image Filled;
	[SerializeField] private Image Blank;

	private Damagable _player;
	private Slider _slider;
	private int _shownHealth = -1;
	private Sprite _filledSprite;

	void Start()
	{
		_slider = GetComponent<Slider>();
		_player = FindObjectOfType<PlayerController>().GetComponent<Damagable>();
		_filledSprite = Filled.sprite;
	}

	void Update()
	{
		// Only redraws when health changes; _shownHealth starts at -1 so the first frame always draws.
		if (_shownHealth == _player.Health) return;

		_shownHealth = _player.Health;

		// The slider shows one less than health and never goes below zero: health 3 gives 2, and
		// health 1 or 0 gives 0.
		_slider.value = Math.Max(0, _player.Health - 1);
		Filled.sprite = _player.Health < 1 ? Blank.sprite : _filledSprite;
	}
}
