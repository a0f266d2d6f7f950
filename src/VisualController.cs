/*
 * Cross-fades the scene's look between menu, car selection and per-area settings: the camera
 * background, two fog materials and the tube reflection value. Each Fade method captures the
 * current values as the start, sets the targets and resets the interpolation step to 0. Update
 * then advances the step to 1 over two seconds and applies the lerped values. Because the start is
 * read from live values, a fade begun partway through continues from where the previous one
 * stopped.
 */
using UnityEngine;
using System.Collections.Generic;

public class VisualController : MonoBehaviour {
    private Camera _camera;
    public Material TubeMaterial;
    public Material OuterFogMaterial;
    public Material InnerFogMaterial;

    public Color MenuCameraColor;
    public Color CarSelectionCameraColor;
    public Color CarSelectionOuterFogColor;
    public Color CarSelectionInnerFogColor;

    private Color _oldOuterFogColor;
    private Color _targetOuterFogColor;

    private Color _oldInnerFogColor;
    private Color _targetInnerFogColor;

    private Color _oldCameraColor;
    private Color _targetCameraColor;

    private float _oldTubeReflectValue;
    private float _targetReflectionValue;

    private int _currentArea;

    //interopolation step
    private float _interPole = 1f;
    private List<TubeArea> _areas=new List<TubeArea>();
	// Use this for initialization
	void Start () {
        // The area list comes from the shared data dictionary and is indexed by area number in
        // FadeToArea.
        _areas = DataDictionary.Shared().getAreas();
        _camera = GetComponent<Camera>();
        // Fog starts fully transparent black, which FadeToMenu also targets.
        OuterFogMaterial.SetColor("_TintColor", new Color(0.0f, 0.0f, 0.0f, 0.0f));
        InnerFogMaterial.color = new Color(0, 0, 0, 0);
	}
	
	// Update is called once per frame
	void Update () {
        // _interPole starts at 1, so Update applies nothing until a Fade call resets it to 0.
        if (_interPole < 1)
        {
            // The step grows by 0.5 per second, so a full fade takes two seconds, and it is
            // clamped to exactly 1 on the last frame.
            _interPole += Time.deltaTime*0.5f;
            if (_interPole > 1)
                _interPole = 1;

            Color newFog = Color.Lerp(_oldOuterFogColor, _targetOuterFogColor, _interPole);
            OuterFogMaterial.SetColor("_TintColor", newFog);

            InnerFogMaterial.color = Color.Lerp(_oldInnerFogColor, _targetInnerFogColor, _interPole);
            _camera.backgroundColor = Color.Lerp(_oldCameraColor, _targetCameraColor, _interPole);
            // The reflection is lerped on every fade; menu fades hold it where it is.
            TubeMaterial.SetFloat("_TubeReflectionValue", Mathf.Lerp(_oldTubeReflectValue, _targetReflectionValue, _interPole));
          }
	}

    public void FadeToCarSelection()
    {
            _oldCameraColor = _camera.backgroundColor;
            _targetCameraColor = CarSelectionCameraColor;

            _oldOuterFogColor = OuterFogMaterial.GetColor("_TintColor");
            _targetOuterFogColor = CarSelectionOuterFogColor;

            _oldInnerFogColor = InnerFogMaterial.color;
            _targetInnerFogColor = CarSelectionInnerFogColor;

            _oldTubeReflectValue = _targetReflectionValue = TubeMaterial.GetFloat("_TubeReflectionValue");

            _interPole = 0f;
    }
    public void FadeToMenu()
    {
        _oldCameraColor = _camera.backgroundColor;
        _targetCameraColor = MenuCameraColor;

        _oldOuterFogColor = OuterFogMaterial.GetColor("_TintColor");
        _targetOuterFogColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);

        _oldInnerFogColor = InnerFogMaterial.color;
        _targetInnerFogColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);

        _oldTubeReflectValue = _targetReflectionValue = TubeMaterial.GetFloat("_TubeReflectionValue");

        _interPole = 0f;
    }

    public void FadeToArea(int newArea, float boost)
    {
        // Area indices at or past the end of the list are ignored, which leaves any running fade
        // untouched.
        if (newArea >= _areas.Count)  return ;
        _oldCameraColor = _camera.backgroundColor;
        _targetCameraColor = _areas[newArea].cameraColor;

        _oldOuterFogColor = OuterFogMaterial.GetColor("_TintColor");
        _targetOuterFogColor = _areas[newArea].outerFogColor;

        _oldInnerFogColor = InnerFogMaterial.color;
        _targetInnerFogColor = _areas[newArea].innerFogColor;

        _currentArea = newArea;

        _oldTubeReflectValue = TubeMaterial.GetFloat("_TubeReflectionValue");
        _targetReflectionValue = _areas[newArea].tubeReflection;

        _interPole = 0f;
    }
}
