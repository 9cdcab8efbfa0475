using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraController : MonoBehaviour
{

	public static CameraController Instance;

	private enum CameraMotionState {
		IDLE,
		PANNING,
		HEADSTARTING,
		REWARDSKINNING
	}

	//so that all devices will see same portion of the game world regardless of their screen aspect ratio
	//https://docs.unity3d.com/ScriptReference/Camera-orthographicSize.html
	//we determine the camera's orthographic size assuming that this is the min aspect ratio of the user's phone
	//we can widen the view if the user's phone is wider than this reference aspect ratio, but never narrower
	public const float REFERENCE_ASPECT_RATIO = 0.625f;

	[Header("References")]
	//stationary sky
	public GameObject background;

	[Header("Parameters")]
	//how fast the camera will follow the bunny
	//the higher the value, the earlier the camera will reach the bunny
	//this should NEVER be less than BUNNY_SPEED for the game to stay playable
	public float followSpeed;

	//the bunny to keep track of
	public GameObject bunny;

	//all parallax layers
	public GameObject[] parallaxLayers;

	//parallax coefficients of them
	//this should be an array of the same size with the previous array
	public float[] parallaxCoefficients;
	private Transform[] parallaxLayerTransforms;

	//determines whether the camera should have the bunny at the center or upper portion of the screen
	public bool centerCamera;

	//since the development of the game will be done in a 9:16 Aspect Ratio, the width of the region that is captured in the camera will be fixed.
	private float _minimumWidth;

	//this vector is added to the camera's offset when focusing on the bunny.
	private static readonly Vector3 _defaultUphillOffsetFromBunny = new Vector2(4.6f, 5.45f);
	//this vector is added to the camera's offset when focusing on the bunny.
	private static readonly Vector3 _defaultDownhillOffsetFromBunny = new Vector2(4.6f, -2.5f);
	//this vector is added to the camera's offset when focusing on the bunny.
	private static readonly Vector3 _defaultWaterfallOffsetFromBunny = new Vector2(4.6f, 0);
	private Vector3 TutorialPanTarget = new Vector3 (18.65f, 6.2623f, 0f);
	private Vector3 CliffPanTarget = new Vector3 (6.5673f, 6.2623f, 0f);
	//for any point target other than the moving bunny, default downhill offset from bunny corresponds to a peak that is too low
	public static Vector3 DefaultDownhillOffsetFromBunny{get{return _defaultDownhillOffsetFromBunny;}}
	//this vector is added to the camera's offset when focusing on the bunny.
	private static readonly Vector3 _dampedUphillOffsetFromBunny = _defaultUphillOffsetFromBunny * 0.25f;
	//this vector is added to the camera's offset when focusing on the bunny.
	private static readonly Vector3 _dampedDownhillOffsetFromBunny = _defaultDownhillOffsetFromBunny * 0.25f;
	//this vector is added to the camera's offset when focusing on the bunny.
	private static readonly Vector3 _dampedWaterfallOffsetFromBunny = _defaultWaterfallOffsetFromBunny * 0.25f;
	//this vector is added to the camera's offset during skin animations
	private readonly Vector3 SKIN_ANIMATION_OFFSET_FROM_BUNNY = new Vector3(0, 0.33f, 0);
	//orthographic sizes are remembered to be able to go back to them when other camera related components
	//via scripts modify camera's size while the game is still on
	private const float HEAD_START_MAX_ZOOM_ORTHOGRAPHIC_SIZE = 4;

	//head start zoom out duration
	private const float HEAD_START_MAX_ZOOM_DURATION = 0.5f;
	private Vector3 postHeadStartPosition;
	private float postHeadStartOrthographicSize;
	private float midHeadStartOrthographicSize;
	private Vector3 midHeadStartPosition;
	private bool isHeadStartingToPeak;

	//default peak zoom out levels and threhold values for peak zoom out
	private float PEAK_ZOOM_OUT_LEVEL;
	//peak zoom out linearly increases between [0,1] as the bunny approaches the peak
	//peak zoom out remains at 1 as long as peak is within [peakpos - threshold, peakpos + threshold]
	private const float PEAK_ZOOM_OUT_THRESHOLD = 15f;
	//camera shake amplitude and period
	private const float SHAKE_AMPLITUDE = 0.5f;
	private const float SHAKE_PERIOD = 0.1f;
	//skin animation related
	private const float SKIN_ANIMATION_DURATION_WHILE_ZOOMING_IN = 0.1f;
	private const float SKIN_ANIMATION_MAX_ZOOM_ORTHOGRAPHIC_SIZE = 3.2f;
	private const float SKIN_ANIMATION_DURATION_WHILE_FULLY_ZOOMED_IN = 3.50f;
	private const float SKIN_ANIMATION_CAMERA_ROTATION_WHILE_FULLY_ZOOMED_IN = 20f;
	private const float SKIN_ANIMATION_TIME_SCALE_WHILE_FULLY_ZOOMED_IN = 0.001f;
	private bool isSharePopupActive;

	private CameraMotionState motionState;
	private float motionStateExpiryTime;
	private float motionStateTime;

	private const float PAN_SQUARE_DISTANCE_THRESHOLD = 0.001f;
	private Vector3 panTarget;
	private Vector3 oldPanTarget;
	private float panSpeedMultiplier = 1f;
	private float prePanOrthographicSize;
	private float postPanOrthrographicSize;
	private float prePanDistanceFromTarget;

	private float INITIAL_ORTHOGRAPHIC_SIZE;
	private Vector3 INITIAL_POSITION;
	private const float QUICK_PAN_SPEED_MULTIPLIER = 2.5f;

	private Dictionary<CameraBunnyOffset, Vector3> bunnyOffsetsDictionary;
	//cached transforms for performance reasons
	[HideInInspector]
	private Transform transform;
	[HideInInspector]
	private Camera camera;


	private Vector3 UphillOffset{get{return centerCamera ? _dampedUphillOffsetFromBunny : _defaultUphillOffsetFromBunny;}}
	private Vector3 DownhillOffset{get{return centerCamera ? _dampedDownhillOffsetFromBunny : _defaultDownhillOffsetFromBunny;}}
	private Vector3 WaterfallOffset { get { return centerCamera ? _dampedWaterfallOffsetFromBunny : _defaultWaterfallOffsetFromBunny; } }

	private CameraMotionState MotionState {
		set {
			motionState = value;
			motionStateTime = 0;
			//cache conditions on pan start as well
			if (value == CameraMotionState.PANNING) {
				prePanOrthographicSize = Camera.orthographicSize;
				postPanOrthrographicSize = CalculateOrthographicSizeAt (PanTarget);
				prePanDistanceFromTarget = MathUtils.GetDistance (Transform.position, PanTarget);
			}
		}
		get{return motionState;}
	}

	private Vector3 PanTarget {
		get {
			return panTarget;
		}
		set {
			oldPanTarget = panTarget;
			panTarget = value;
			panTarget.z = INITIAL_POSITION.z;
		}
	}
	private float PanSpeed {
		get {
			return followSpeed * panSpeedMultiplier;
		}
	}
	public Transform Transform	{get { return transform; }}
	public Camera Camera	{get { return camera; }}
	public bool IsInMotion {get{return MotionState!=CameraMotionState.IDLE;}}
	public float MinimumWidth	{get { return _minimumWidth; }}

	//take inital offsets from the bunny
	private void Awake(){
		Instance = this;
		CacheComponents ();
		CacheParallaxLayerTransforms ();
		InitializeOffsetsDictionary ();
		ConfigureCamera ();
	}

	private void CacheComponents()
	{
		this.camera = Camera.main;
		this.transform = GetComponent<Transform>();
	}

	//cache the transforms of the parallax layers to shorten the code of main parallax method. The main method is called every frame so
	//it is a performance problem to cache them at runtime. This method returns transforms in the same order with the parallaxLayers array
	private void CacheParallaxLayerTransforms(){
		parallaxLayerTransforms = new Transform[parallaxLayers.Length];
		for (int i = 0; i < parallaxLayers.Length; i++) {
			parallaxLayerTransforms [i] = parallaxLayers [i].transform;

		}
	}

	private void InitializeOffsetsDictionary(){
		bunnyOffsetsDictionary = new Dictionary<CameraBunnyOffset, Vector3> ();
		bunnyOffsetsDictionary.Add (CameraBunnyOffset.Uphill, UphillOffset);
		bunnyOffsetsDictionary.Add (CameraBunnyOffset.Downhill, DownhillOffset);
		bunnyOffsetsDictionary.Add (CameraBunnyOffset.Waterfall, WaterfallOffset);
		bunnyOffsetsDictionary.Add (CameraBunnyOffset.None, Vector3.zero);
	}

	void Start(){
		ResetCamera ();
	}

	private void ConfigureCamera()
	{
		_minimumWidth = (camera.orthographicSize * 2) * REFERENCE_ASPECT_RATIO;

		float width = camera.orthographicSize * 2 * camera.aspect;

		if (width < _minimumWidth) {
			camera.orthographicSize = (_minimumWidth * 0.5f) / camera.aspect;
		}

		INITIAL_POSITION = transform.position;
		INITIAL_ORTHOGRAPHIC_SIZE = camera.orthographicSize;
	}

	public void PanToTutorialHill()
	{
		panTarget.y = TutorialPanTarget.y;
		panTarget.x = TutorialPanTarget.x;
		PanTarget = panTarget;
		MotionState = CameraMotionState.PANNING;
	}


	public void PanToTutorialCliff()
	{
		panTarget.y = CliffPanTarget.y;
		panTarget.x = CliffPanTarget.x;
		PanTarget = panTarget;
		MotionState = CameraMotionState.PANNING;
	}

	public void PanToPlatform(GameObject flatPlatform, Vector3 bunnyPositionOnPlatform, float speedMultiplier = 1f, bool forceHorizontalCenteringOnBunny=false,bool maintainY=false,bool revived=false,bool followHeight=false)
	{
		PanTarget = CalculatePanTarget (flatPlatform, bunnyPositionOnPlatform, forceHorizontalCenteringOnBunny || revived,maintainY: maintainY && !followHeight);
		MotionState = CameraMotionState.PANNING;
		panSpeedMultiplier = speedMultiplier;
	}

	private Vector3 CalculatePanTarget(GameObject flatPlatform, Vector3 bunnyPositionOnPlatform, bool forceHorizontalCenteringOnBunny, bool isHeadStarting=false,bool maintainY=false)
	{
		float platformSlopeNextToPassedPlatform = Landform.GetCorrectedAngleOfSegment (WorldManager.Instance.GetPlatformRelativeToThisPlatform (flatPlatform, 1));
		GameObject platformBehindPassedPlatform = WorldManager.Instance.GetPlatformRelativeToThisPlatform (flatPlatform, -1);
		float platformSlopeBehindPassedPlatform = platformBehindPassedPlatform != null ? Landform.GetCorrectedAngleOfSegment (platformBehindPassedPlatform) : 0;
		Landform currentLandFormInPlay = WorldManager.Instance.CurrentLandformInPlay;

		Vector3 panTarget = Vector3.zero;
		float currPosOrth, amount;

		//PeakPanning
		if (flatPlatform == currentLandFormInPlay.PeakPlatform) {
			//center to platform to give nice view of the landform
			//for cliff and hill this retains previous downhill panning
			if (!isHeadStarting) {
				panTarget.x = flatPlatform.transform.position.x;
				//do not let camera to go down so much while the bunny is coming down as it would show a rectangle there
				float desiredPositionToLookAt = bunnyPositionOnPlatform.y + DownhillOffset.y;
				panTarget.y = transform.position.y < desiredPositionToLookAt ? desiredPositionToLookAt : transform.position.y;
			}
			//while the bunny is heading up, do not allow sudden camera panning and always set y to the downhill offset
			else{
				panTarget.x = Mathf.Clamp (transform.position.x, flatPlatform.transform.position.x, float.PositiveInfinity);
				panTarget.y = bunnyPositionOnPlatform.y + _dampedUphillOffsetFromBunny.y;
			}
		}
		//waterfall
		else if (Mathf.Abs (platformSlopeNextToPassedPlatform) > 80) {
			panTarget = bunnyPositionOnPlatform + _defaultWaterfallOffsetFromBunny;
		}
		//non-peak segments
		else {
			panTarget = bunnyPositionOnPlatform + (platformSlopeNextToPassedPlatform > 0 ? UphillOffset : DownhillOffset);

			//ignore x before checking orthographic size because it depends on bunny x, which may get skipped in the next platform
			bool isAbsolutelyCentered = flatPlatform == WorldManager.Instance.GetPlatformRelativeToThisPlatform (currentLandFormInPlay.PeakPlatform, -2);
			if (isAbsolutelyCentered) {
				panTarget.x = currentLandFormInPlay.PeakPlatform.transform.position.x;
			}
			currPosOrth = CalculateOrthographicSizeAt (panTarget);
			amount = Mathf.Clamp01 ((currPosOrth - INITIAL_ORTHOGRAPHIC_SIZE) / INITIAL_ORTHOGRAPHIC_SIZE);
			panTarget += platformSlopeNextToPassedPlatform > 0 ? UphillOffset * amount : DownhillOffset * amount;
			//retain x
			if (isAbsolutelyCentered) {
				panTarget.x = currentLandFormInPlay.PeakPlatform.transform.position.x;
			}
		}
		//force the bunny to be always placed at the horizontal center of the camera projection
		if (forceHorizontalCenteringOnBunny) {
			panTarget.x = bunnyPositionOnPlatform.x;
		}
		if (currentLandFormInPlay is Cliff || currentLandFormInPlay is Hill) {
			panTarget = PlayerController.instance.transform.position + _defaultUphillOffsetFromBunny;
		}
		if (maintainY) {
			panTarget.y = Transform.position.y;
		}
		panTarget.z = INITIAL_POSITION.z;
		return panTarget;
	}

	public void PanToBunny(CameraBunnyOffset cameraBunnyOffset, float speedMultiplier = QUICK_PAN_SPEED_MULTIPLIER)
	{
		Vector3 offsetFromBunny;
		switch (cameraBunnyOffset) {
		case CameraBunnyOffset.Uphill:
			offsetFromBunny = UphillOffset;
			break;
		case CameraBunnyOffset.Downhill:
			offsetFromBunny = DownhillOffset;
			break;
		case CameraBunnyOffset.Waterfall:
			offsetFromBunny = WaterfallOffset;
			break;
		default:
			offsetFromBunny = Vector3.zero;
			break;
		}
		PanTarget = PlayerController.instance.transform.position + offsetFromBunny;
		panSpeedMultiplier = speedMultiplier;
		MotionState = CameraMotionState.PANNING;
	}

	void LateUpdate(){
		switch (MotionState) {
		case CameraMotionState.PANNING:
			PanToTarget ();
			if(ReachedPanTarget()){
				MotionState = CameraMotionState.IDLE;
			}
			break;

		case CameraMotionState.HEADSTARTING:
			Debug.Log ("Headstarting");
			//while head starting instead of panning to the target, we are just following the bunny
			//the pan coroutine changes the position while we also save the last pan target and head start extra zooms in
			Vector3 lastPos = transform.position;
			//follow the bunny without delay
			Vector3 bunnyPos = PlayerController.instance.transform.position;
			bunnyPos.z = INITIAL_POSITION.z;
			transform.position = bunnyPos;
			PanParallaxLayers (lastPos - transform.position);
			if (motionStateTime < motionStateExpiryTime) {
				camera.orthographicSize = Mathf.Lerp (INITIAL_ORTHOGRAPHIC_SIZE, HEAD_START_MAX_ZOOM_ORTHOGRAPHIC_SIZE, motionStateTime / motionStateExpiryTime);
			}
            //wait a bit for the window buzzing animation to end
            else if(motionStateTime < motionStateExpiryTime + HEAD_START_MAX_ZOOM_DURATION)
            {
                //do not change anything
                midHeadStartPosition = transform.position;
                midHeadStartOrthographicSize = camera.orthographicSize;
            }
			else {
					
				//animate the pan back to the indicated pan target now
				float interpolationAmountForBacktoIdle = ((motionStateTime-motionStateExpiryTime-HEAD_START_MAX_ZOOM_DURATION) / motionStateExpiryTime);
				//interpolate orthographic size inversely
				this.camera.orthographicSize = Mathf.Lerp (midHeadStartOrthographicSize, postHeadStartOrthographicSize, interpolationAmountForBacktoIdle);
				//interpolate position
				Vector3 interpolatedPosition = Vector3.Lerp (midHeadStartPosition, postHeadStartPosition, interpolationAmountForBacktoIdle);
				//for cliff and hill panning is already done perfectly
				//for downhill landform head start, we interpolate purely in a linear way because bunny might land at a downhill and go to a cliff
				//causing a sudden downward shift in camera position
				//for other landforms, interpolate quartically to bring a natural feeling to the panning
				transform.position = Vector3.Lerp (transform.position, interpolatedPosition,Mathf.Pow(interpolationAmountForBacktoIdle, this.isHeadStartingToPeak ? 8 : 4));
			}
			break;

		}
		//while not camera skinning, update zoom level in late update
		//while the bunny is headstarting on landform, camera steps should calculate the zoom levels on their own; these two should be disabled so that they do not interfere.
		if (motionState != CameraMotionState.HEADSTARTING && motionState != CameraMotionState.REWARDSKINNING) {
			UpdateZoomLevel (motionState == CameraMotionState.PANNING);
			//keep cliff zoom out distance potentially the same for other landforms as well
			if (WorldManager.Instance.CurrentLandformInPlay is Cliff || WorldManager.Instance.CurrentLandformInPlay is Hill) {
				camera.orthographicSize = 13.75f;
			}
		}
		motionStateTime += Time.deltaTime;
	}

	private void PanToTarget(){
		if (this.motionState != CameraMotionState.PANNING) {
			throw new System.Exception("Exception in CameraController: Attempting to pan the camera in a wrong state.");
		}
		Vector3 lastPos = transform.position;

		transform.position = Vector3.Lerp(transform.position, panTarget, PanSpeed * Time.deltaTime);

		PanParallaxLayers (lastPos - transform.position);
	}

	//call this whenever the main peak platform changes
	public void OnNewMountainInPlay(Landform newMountain)
	{
		//cliffs and hills use default values
		if (newMountain is Cliff || newMountain is Hill) {
			PEAK_ZOOM_OUT_LEVEL = 0;
		} else {
			GameObject peakPlatform = newMountain.PeakPlatform;
			GameObject farthestPlatformFromPeak = newMountain.GetPlatformRelativeToThisPlatform (peakPlatform, 1);
			GameObject secondFarthestPlatformFromPeak = newMountain.GetPlatformRelativeToThisPlatform (peakPlatform, 2);

			float desiredVisibleWidthInMeters = 3 + Mathf.Cos (Landform.GetCorrectedAngleOfSegment (farthestPlatformFromPeak) * Mathf.Deg2Rad) * Landform.GetLengthOfPlatform (farthestPlatformFromPeak) + Landform.GetLengthOfPlatform (secondFarthestPlatformFromPeak) * 1.1f;

			//it is divided by camera aspect because the orthographic size is the camera height in unit sizes, and desired width is an aspect linear function of height
			desiredVisibleWidthInMeters /= camera.aspect;
			//peak zoom out level could not be less than 0 because that could mean viewing a portion of the scene that contains nothing but the sky
			PEAK_ZOOM_OUT_LEVEL = Mathf.Clamp01 ((desiredVisibleWidthInMeters - INITIAL_ORTHOGRAPHIC_SIZE) / INITIAL_ORTHOGRAPHIC_SIZE);
		}
	}

	private bool ReachedPanTarget(){
		Vector3 lastPos = transform.position;
		float squaredDistanceToPanTarget = MathUtils.GetSquaredDistance (transform.position, panTarget);
		return squaredDistanceToPanTarget <= PAN_SQUARE_DISTANCE_THRESHOLD;
	}

	private void UpdateZoomLevel(bool lerpPanValues)
	{
		//while panning we lerp the orthographic sizes so that there are no sudden jumps
		if (lerpPanValues && !Mathf.Approximately(prePanOrthographicSize,postPanOrthrographicSize)) {
			camera.orthographicSize = Mathf.Lerp (postPanOrthrographicSize, prePanOrthographicSize, MathUtils.GetDistance(Transform.position,PanTarget)/prePanDistanceFromTarget);
		} else {
			camera.orthographicSize = CalculateOrthographicSizeAt (transform.position);
		}
	}

	private float CalculateOrthographicSizeAt(Vector3 position)
	{
		float peakHorizontalPos = WorldManager.Instance.PositionOfCurrentPeak.x;
		//zoom out camera view while coming to the peak
		float horizontalDistanceDelta = Mathf.Abs (peakHorizontalPos - position.x);
		//coefficient is 0 for threshold distance and zero or greater beyond that to make sure that zoom level is never decreased below default value
		float peakZoomOutCoefficient = Mathf.Clamp (1 - horizontalDistanceDelta / PEAK_ZOOM_OUT_THRESHOLD, 0, 1);
		return INITIAL_ORTHOGRAPHIC_SIZE * (1 + peakZoomOutCoefficient * PEAK_ZOOM_OUT_LEVEL);
	}

	private void PanParallaxLayers(Vector3 distanceVector, float verticalPanningCoefficient=0){
		for (int i = 0; i < parallaxLayers.Length; i++) {
			parallaxLayerTransforms [i].Translate (distanceVector.x * parallaxCoefficients [i], distanceVector.y * parallaxCoefficients [i] * verticalPanningCoefficient, 0);
		}
	}

	public void MakeIdle()
	{
		MotionState = CameraMotionState.IDLE;
	}
	public void Shake(){
		StartCoroutine (ShakeCoroutine ());
	}
	private IEnumerator ShakeCoroutine(){
		Vector3 equilibriumPos = transform.position;
		float timeElapsed = 0;
		//radians per second
		float sinusoidFactor = 2 * Mathf.PI * 1.0f / SHAKE_PERIOD;
		while(timeElapsed < SHAKE_PERIOD){
			Vector3 deltaPos = new Vector3 (0, Mathf.Sin (sinusoidFactor * timeElapsed) * SHAKE_AMPLITUDE, 0);
			transform.position = equilibriumPos + deltaPos;
			timeElapsed += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate ();
		}
		transform.position = equilibriumPos;
	}

	public void BeginHeadStartMode(float headStartDuration, GameObject platformToLandOn, Vector3 bunnyPositionUponLanding){
		MotionState = CameraMotionState.HEADSTARTING;
		//give 0.25 seconds for zoom in and zoom out
		motionStateExpiryTime = headStartDuration / 2 - 0.25f;

		postHeadStartPosition = CalculatePanTarget (platformToLandOn, bunnyPositionUponLanding, false, true,false);
		postHeadStartOrthographicSize = CalculateOrthographicSizeAt (postHeadStartPosition);
		isHeadStartingToPeak = WorldManager.Instance.IsPlatformPeakOfCurrentMountain (platformToLandOn);
	}
	public void EndHeadStartMode() {
		MotionState = CameraMotionState.IDLE;
		//make sure that the camera is where it should be
		Transform.position = postHeadStartPosition;
		Camera.orthographicSize = postHeadStartOrthographicSize;
	}
	public void BeginPeakSkinAnimationMode(PeakSkin peakSkin)
	{
		MotionState = CameraMotionState.REWARDSKINNING;
		StartCoroutine (PeakSkinAnimationCoroutine (peakSkin));
	}
	private IEnumerator PeakSkinAnimationCoroutine(PeakSkin peakSkin){
		Vector3 initialPosition = transform.position;
		float initialOrthographicSize = camera.orthographicSize;
		float timeElapsed = 0;
		float initialFixedDeltaTime = Time.fixedDeltaTime;
		//first zoom in
		while (timeElapsed < SKIN_ANIMATION_DURATION_WHILE_ZOOMING_IN) {
			camera.orthographicSize = Mathf.Lerp (initialOrthographicSize, SKIN_ANIMATION_MAX_ZOOM_ORTHOGRAPHIC_SIZE, timeElapsed / SKIN_ANIMATION_DURATION_WHILE_ZOOMING_IN);
			//use slow time effect to smooth the camera animation
			Time.timeScale = Mathf.Lerp (1, SKIN_ANIMATION_TIME_SCALE_WHILE_FULLY_ZOOMED_IN, timeElapsed / SKIN_ANIMATION_DURATION_WHILE_ZOOMING_IN);
			Time.fixedDeltaTime = initialFixedDeltaTime * Time.timeScale;
			//focus on the bunny
			Vector3 skinPosition = peakSkin.transform.position;
			skinPosition.z = INITIAL_POSITION.z;
			skinPosition += SKIN_ANIMATION_OFFSET_FROM_BUNNY;
			transform.position = skinPosition;
			transform.rotation = Quaternion.Euler (0, 0, Mathf.Lerp (0, SKIN_ANIMATION_CAMERA_ROTATION_WHILE_FULLY_ZOOMED_IN, timeElapsed / SKIN_ANIMATION_DURATION_WHILE_ZOOMING_IN));
			background.transform.rotation = Quaternion.identity;
			timeElapsed += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate ();
		}
		timeElapsed = 0;
		//unlocks peak skin after zoom-in
		UIManager.Instance.ShowPeakRewardUI (peakSkin.GetComponent<Bunny> ().BunnyName, false);
		//display star above the character
		GameObject peakRewardStar = GameObject.Instantiate (PeakRewardsManager.Instance.peakRewardStarPrefab, peakSkin.transform);
		peakRewardStar.transform.position = peakSkin.transform.position;
		//peak skin showing
		while (timeElapsed < SKIN_ANIMATION_DURATION_WHILE_FULLY_ZOOMED_IN) {
			//focus on the bunny
			Vector3 skinPosition = peakSkin.transform.position;
			skinPosition.z = INITIAL_POSITION.z;
			skinPosition += SKIN_ANIMATION_OFFSET_FROM_BUNNY;
			transform.position = skinPosition;
			//unscaled time because timescale reaches near zero to let all the ongoing particles
			//finish playing
			if (!isSharePopupActive) {
				timeElapsed += Time.fixedUnscaledDeltaTime;
			}
			yield return new WaitForFixedUpdate ();
		}
		//hide UI elements
		PeakRewardUIController.Instance.HideShareButton();
		peakRewardStar.GetComponent<PeakRewardStarController> ().Hide ();
		UIManager.Instance.ShowInGameUI(false);
		//return back to initial state
		timeElapsed = 0;
		Vector3 endPosition = transform.position;
		while(timeElapsed < SKIN_ANIMATION_DURATION_WHILE_ZOOMING_IN)
		{
			camera.orthographicSize = Mathf.Lerp (initialOrthographicSize, SKIN_ANIMATION_MAX_ZOOM_ORTHOGRAPHIC_SIZE, 1 - timeElapsed / SKIN_ANIMATION_DURATION_WHILE_ZOOMING_IN);
			Time.timeScale = Mathf.Lerp (1, SKIN_ANIMATION_TIME_SCALE_WHILE_FULLY_ZOOMED_IN, 1 - timeElapsed / SKIN_ANIMATION_DURATION_WHILE_ZOOMING_IN);
			Time.fixedDeltaTime = initialFixedDeltaTime * Time.timeScale;
			//focus on the bunny
			transform.position = Vector3.Lerp (endPosition, initialPosition, timeElapsed / SKIN_ANIMATION_DURATION_WHILE_ZOOMING_IN);
			transform.rotation = Quaternion.Euler (0, 0, Mathf.Lerp(0,SKIN_ANIMATION_CAMERA_ROTATION_WHILE_FULLY_ZOOMED_IN,1 - timeElapsed / SKIN_ANIMATION_DURATION_WHILE_ZOOMING_IN));
			background.transform.rotation = Quaternion.identity;
			timeElapsed += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate ();
		}
		//restore previous parameter values
		Time.timeScale = 1;
		Time.fixedDeltaTime = initialFixedDeltaTime * Time.timeScale;
		camera.orthographicSize = initialOrthographicSize;
		transform.rotation = Quaternion.Euler (0, 0, 0);
		transform.position = initialPosition;
		background.transform.rotation = Quaternion.identity;
		MotionState = CameraMotionState.IDLE;
		//allow player to continue
		PlayerController.instance.isControllable = true;
	}

	public void OnSharePopupActive(){
		this.isSharePopupActive = true;
	}
	public void OnSharePopupInactive(){
		this.isSharePopupActive = false;

	}

	public void ReInitializeAtPeak(Vector3 bunnyPosition){
		Vector3 newInitialPosition = bunnyPosition + _defaultUphillOffsetFromBunny;
		newInitialPosition.z = INITIAL_POSITION.z;
		newInitialPosition.x = bunnyPosition.x;
		INITIAL_POSITION = newInitialPosition;
		transform.position = INITIAL_POSITION;
		for (int i = 0; i < parallaxLayers.Length; i++) {
			parallaxLayers [i].GetComponent<ParallaxLayer> ().ReInitializeToCurrentPosition ();
		}
	}

	public void ResetCamera(){
		MotionState = CameraMotionState.IDLE;
		transform.position = INITIAL_POSITION;	
		isSharePopupActive = false;
		for (int i = 0; i < parallaxLayers.Length; i++) {
			parallaxLayers [i].GetComponent<ParallaxLayer> ().ResetParallexLayerPosition ();
		}
	}
}
