/*
 * Flashes a renderer's material between its starting color and colorTo for a fixed span after Doit
 * is called, then restores the starting color. Awake must capture the original color before any
 * flashing starts, and Init both stops the effect and resets its timers.
 */
using UnityEngine;

public class ChangeColorPeriodic : MonoBehaviour
{	//컬러를 일정 시간(기본 5초) 동안 주기적으로 바꾸게 하는 스크립트
	public Renderer m_renderer;
	
	private float colorElapsedTransitionTime;
	private float colorElapsedTotalTime;
	public Color colorTo = Color.red;
	public float colorDurationTime = 5f;
	public float colorTransitionTime = .1f;
	
	Color colorOriginal = Color.red;
	
	bool m_b_on;

	void Awake()
	{
		// Read once here, because the toggle in Update compares against this value. With the
		// defaults of 0.1 s and 5 s, the color flips about 50 times.
		colorOriginal = m_renderer.material.color;
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_b_on == false) {
			return;}
				
		colorElapsedTransitionTime += Time.deltaTime;
		colorElapsedTotalTime += Time.deltaTime;
					
		if (colorElapsedTransitionTime >= colorTransitionTime) {
			colorElapsedTransitionTime = 0.0f;

			if (m_renderer.material.color == colorOriginal) {
				m_renderer.material.color = colorTo;
			} else {
				m_renderer.material.color = colorOriginal;
			}
		}
		
		if (colorElapsedTotalTime >= colorDurationTime) {
			Init();
		}
	}

	public void Doit()
	{		
		if (m_b_on) {
			return;}
		
		if (Application.platform != RuntimePlatform.IPhonePlayer) {
			m_b_on = true;}
	}
	
	public void Init()
	{
		m_b_on = false;
		
		colorElapsedTotalTime = 0f;
		colorElapsedTransitionTime = 0f;

		m_renderer.material.color = colorOriginal;
	}
}
