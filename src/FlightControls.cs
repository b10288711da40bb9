/*
 * Flies a rigidbody aircraft by rebuilding thrust, drag, lift, weight, side-slip and three torques
 * each frame from the on-screen sticks, device tilt and the flight data's handling and stability,
 * then applying them to the body. Update first moves the body back to the first surface a raycast
 * finds between last frame's position and this one, holds altitude at or above -260, then calls
 * UpdateForces. UpdateForces writes CurrentSpeed, the Euler angles behind Roll and EngineThrust,
 * which the next frame reads back. It also drains fuel and eases the camera field of view toward a
 * thrust-based target.
 */
using UnityEngine;

public class FlightControls : MonoBehaviour
	{
	public float CurrentSpeed;
	/// <summary>
	/// Stick input for a single frame; UpdateForces fills torqueX and torqueY from the stick and
	/// resets both to zero after the torques are applied.
	/// </summary>
	float torqueX;
	float torqueY;
	public Camera MainCam;
	public FlightManager FlightManager;
	public ThumbStick FlightStick;
	public ThumbStick ThrustStick;
	public float RollRate = 5f;
	public float ElevatorRate = 5f;
	public float AirDensity = 0.000123f;
	public float Weight = 200f;
	public float AirDrag = 1f;
	public float EngineThrust = 800f;
	public float WingArea = 6f;
	public float CurrentFuel = 500f;
	public float FuelConsumption = 100f;
	public float TotalFuel = 1000f;
	public float MaxThrust = 800f;
	public float RotX;
	public float RotY;
	public float RotZ;
	public Transform RocketPrefab;
	float DestZ = 0;
	float elapsed;
	public float Altitude { get { return transform.position.y; } }
	public float Pitch { get { return RotX; } set { RotX = value; } }
	public float Yaw { get { return RotY; } set { RotY = value; } }
	public float Roll { get { return RotZ; } set { RotZ = value; } }
	public float PlaneLift;
	public float PlaneDrag;
	public float AoA;
	/// <summary>
	/// Counts down from 2 seconds in Update; once at or below zero, UpdateForces adds the low-speed
	/// stall torques.
	/// </summary>
	float timer = 2;
	Vector3 LiftVector;
	Vector3 ThrustForceVector;
	Vector3 WeightVector;
	Vector3 VelocityVector;
	Vector3 DragVector;
	Vector3 YawTorque;
	Vector3 PitchTorque;
	Vector3 RollTorque;
	Vector3 SideSlip;
	public float thrustCoefficient;
	public float sideSlipCoefficient;
	public float liftCoefficient;
	public float dragCoefficient;
	public float rollCoEfficient;
	public float pitchCoEfficient;
	public float yawCoEfficient;
	public bool AutoPilot = true;
	/// <summary>
	/// -666 marks the value as unset; any other value replaces the altitude-based autopilot pitch
	/// target.
	/// </summary>
	public float AutoPilotAngle = -666;
	public float TargetFov = 55;

	void Start()
		{
		iPhoneKeyboard.autorotateToPortrait = false;
		iPhoneKeyboard.autorotateToPortraitUpsideDown = false;
		iPhoneKeyboard.autorotateToLandscapeRight = false;
		iPhoneKeyboard.autorotateToLandscapeLeft = true;
		UIManager.instance.AddMouseTouchPtrListener(MouseInput);
		// Launch speed of 200 along forward, which UpdateForces reports as a CurrentSpeed of 250
		// because of its 1.25 factor.
		rigidbody.velocity = transform.forward * 200;
		}

	public void MouseInput(POINTER_INFO info)
		{
		// A fourth finger pressing fires a rocket 2 units below the aircraft, moving at 1.1 times
		// the aircraft's velocity.
		if (Input.touchCount >= 4 && info.evt == POINTER_INFO.INPUT_EVENT.PRESS)
			{
			var rocketgo = (Transform)Instantiate(RocketPrefab, transform.position + new Vector3(0, -2, 0), transform.rotation);
			rocketgo.rigidbody.velocity = 1.1f * rigidbody.velocity;
			Rocket rocket = rocketgo.GetComponent<Rocket>();
			rocket.OrigVelocity = 1.1f * rigidbody.velocity;
			}

		if (info.evt == POINTER_INFO.INPUT_EVENT.DRAG)
			{
			if (!FlightManager.Data.FreeFlying)
				return;
			}
		}

	public void OnCollisionEnter(Collision col)
		{
		FlightManager.OnCollisionEnter(col);
		}
	
	void Update()
		{
		timer -= Time.deltaTime;		
		// previousPosition is stored at the end of Update, so this is the displacement since the
		// last frame.
		Vector3 moveDirection = rigidbody.position - previousPosition;
	    float moveDistance = moveDirection.sqrMagnitude;
	     // Check to make sure the velocity is above the minimum movespeed
	     if (moveDistance > sqrMinimumExtent)
			{
				// Get the Magnitude relative to the rigidbody so we can extend my movedistance as the rigidbody is updated and we can cast into directly infront of the rigidbody
	        float moveMagnitude = Mathf.Sqrt(moveDistance);
	        RaycastHit hitInfo;
	        
	        // Check to see if we have hit something
	        if (Physics.Raycast(previousPosition, moveDirection, out hitInfo, moveMagnitude))
				{
	            // set the rigidbody to our interception point
	            rigidbody.position = hitInfo.point;
	        	}
			}
		if (Altitude <= -260)
			{
			transform.localPosition = new Vector3(transform.localPosition.x, -260, transform.localPosition.z);
			}
		UpdateForces();
		TestOutOfBounds();
		previousPosition = transform.position;
		}
	
	/// <summary>
	/// Squared threshold: 0.001 corresponds to roughly 0.032 units of movement per frame.
	/// </summary>
	float sqrMinimumExtent = 0.001f;
	Vector3 previousPosition;

	public void UpdateForces()
		{
		// Outside free flight, no force or torque is applied until the running mission has
		// started.
		if (FlightManager.Data != null)
			{
			if (!FlightManager.Data.FreeFlying)
				{
				if (!FlightManager.RunningMission.Started)
					{
					return;
					}
				}
			}

		elapsed += Time.deltaTime;
		float airElevatorTorque = 0;
		float airRudderTorque = 0;
		if (FlightStick.gameObject.active)
			{
			// controls here are based on either the device tilt or the Flight Stick
			if (Mathf.Abs(Input.acceleration.y) > 0.1f)
				{
				// Tilt steering weakens with speed; tilt 0.3 with Handling 1 gives -0.15 at speed
				// 800 or below, but only -0.021 above 1000.
				if (CurrentSpeed > 1000)
					{
					airRudderTorque = -0.07f * Input.acceleration.y * FlightManager.Data.Handling;
					}
				else if (CurrentSpeed > 800)
					{
					airRudderTorque = -0.1f * Input.acceleration.y * FlightManager.Data.Handling;
					}
				else
					{
					airRudderTorque = -0.5f * Input.acceleration.y * FlightManager.Data.Handling;
					}
				}

			// Sideways stick counts only while vertical deflection stays under 0.5.
			if (Mathf.Abs(FlightStick.NormalizedY) < 0.5f)
				torqueY = 0.1f * FlightStick.NormalizedX * FlightManager.Data.Handling;

			// Stick pitch gain falls with speed and is scaled by 1 minus Stability; at speed 150
			// or below torqueX stays at its reset value of zero.
			if (CurrentSpeed > 1000)
				{
				torqueX = 100f * FlightStick.NormalizedY * (1 - FlightManager.Data.Stability);
				}
			else if (CurrentSpeed > 700)
				{
				torqueX = 400f * FlightStick.NormalizedY * (1 - FlightManager.Data.Stability);
				}
			else if (CurrentSpeed > 150)
				{
				torqueX = 1000f * FlightStick.NormalizedY * (1 - FlightManager.Data.Stability);
				}
			// Full stick moves thrust by 25 per frame, held within 0 to MaxThrust.
			EngineThrust += 25 * ThrustStick.NormalizedY;
			if (EngineThrust <= 0)
				{
				EngineThrust = 0;
				}
			else if (EngineThrust >= MaxThrust)
				{
				EngineThrust = MaxThrust;
				}
			}


		Vector3 velocityReverse = -rigidbody.velocity;

		// Velocity along the local up axis becomes the angle-of-attack term, scaled by
		// degrees-to-radians with the sign flipped, so a plane sinking belly-first gets a positive
		// value. Velocity (0,-10,0) on a level plane gives 0.1745.
		float actualAngleOfAttack = -Mathf.Deg2Rad * Vector3.Dot(rigidbody.velocity, transform.up);
		float angleOfAttackSide = -Mathf.Deg2Rad * Vector3.Dot(rigidbody.velocity, transform.right);
		// Dynamic pressure; at speed 250 with the default density q is 0.000123 * 31250 = 3.84.
		float q = AirDensity * (CurrentSpeed * CurrentSpeed / 2);
		// Once met, this zeroes WingArea for good and sets NoLift; the field initializers 6 and 1
		// meet it.
		if (WingArea / 400f <= 0.3f && AirDrag / 0.7f >= 0.3f)
			{
			WingArea = 0;
			FlightManager.NoLift = true;
			}
			
		sideSlipCoefficient = 0.001f * angleOfAttackSide * q;
		liftCoefficient = WingArea * actualAngleOfAttack * q;

		// Lift is kept within 0 to 800 and is zero whenever WingArea is 0.3 or less.
		if (liftCoefficient < 0f || WingArea <= 0.3f)
			{
			liftCoefficient = 0f;
			}

		if(liftCoefficient > 800)
			liftCoefficient = 800;

		// Vertical part of the nose direction: 1 nose up, 0 level, -1 nose down. Drag becomes 2 *
		// AirDrag * (1 + that), capped at 3.5 and floored at AirDrag; AirDrag 1 gives 2 when
		// level.
		float stability = Vector3.Dot(transform.forward, Vector3.up);

		float speedDrag = 2f * AirDrag + 2f * AirDrag * stability;
		dragCoefficient = speedDrag;
		thrustCoefficient = EngineThrust;

		AoA = stability;

		if(dragCoefficient > 3.5f)
			dragCoefficient = 3.5f;

		AoA = Vector3.Dot(transform.up, Vector3.up);
		if (dragCoefficient <= AirDrag)
			{
			dragCoefficient = AirDrag;
			}
		// Sideways stick and tilt become roll scaled by RollRate and q, with the sign flipped;
		// side-slip later adds to yaw and roll.
		rollCoEfficient = -((torqueY + airRudderTorque) * RollRate * q);
		pitchCoEfficient = (torqueX + airElevatorTorque) * ElevatorRate * q;

		yawCoEfficient = 0;

		pitchCoEfficient += liftCoefficient * 0.001f;
		yawCoEfficient += -sideSlipCoefficient*2;
		rollCoEfficient += -sideSlipCoefficient*0.1f;


		// Pitch and roll are capped at 1 below speed 300, 1.5 below 600, else 2; the additions
		// after this cap can push them past it.
		float max = 6;
		if (CurrentSpeed < 300)
			{
			max = 1;
			}
		else if (CurrentSpeed < 600)
			{
			max = 1.5f;
			}
		else 
			{
			max = 2;
			}
		if (Mathf.Abs(pitchCoEfficient) > max)
			{
			pitchCoEfficient = Mathf.Sign(pitchCoEfficient) * max;
			}
		
		if (Mathf.Abs(rollCoEfficient) > max)
			{
			rollCoEfficient = Mathf.Sign(rollCoEfficient) * max;
			}

		if(CurrentSpeed < 150 && (EngineThrust/MaxThrust <= 0.2f))
			{
			pitchCoEfficient += liftCoefficient * 0.02f;
			}

		// In free flight above 9000 the velocity loses 30% every frame.
		if (FlightManager.Data.FreeFlying && Altitude > 9000)
			{
			rigidbody.velocity *= 0.7f;
			}


		// Banking past 60 degrees from upright adds a nose-down push; stick beyond 0.8 either way
		// adds 3 in that direction.
		if (Vector3.Dot(transform.up, Vector3.up) <= 0.5)
			{
			pitchCoEfficient -= 3;
			}
		if (FlightStick.NormalizedY > 0.8f)
			{
			pitchCoEfficient += 3;
			}
		if (FlightStick.NormalizedY <= -0.8f)
			{
			pitchCoEfficient -= 3;
			}

		if (!FlightManager.Data.FreeFlying)
			{
			if (FlightManager.RunningMission != null)
				{
				if (FlightManager.RunningMission.Started)
					{
					if (AutoPilot)
						{
						if (WingArea >= 0.3f)
							{
							//temporarily provide autolevel
							float m = (600 - Altitude) / 300;
							m = Mathf.Clamp(m, 0, 1);
							float desiredAoA = 5 - 10 * m;
							if (AutoPilotAngle != -666)
								desiredAoA = AutoPilotAngle;
							// Pi/2 times Rad2Deg is 90, so a level nose with target 0 adds
							// nothing, while a nose up 0.1 with target 0 adds 0.9 to pitch.
							stability = desiredAoA + Vector3.Dot(transform.forward, Vector3.up) * Mathf.PI / 2 * Mathf.Rad2Deg;
							pitchCoEfficient += stability / 10;
							// Roll is an Euler angle from 0 to 360; roll 270 adds 0.5 and roll 90
							// subtracts 0.5, pushing toward level.
							if (Roll > 180)
								{
								float levelPush = 1 - (Roll - 180) / 180;
								rollCoEfficient += levelPush;
								}
							else
								{
								float levelPush = Roll / 180;
								rollCoEfficient -= levelPush;
								}
							}
						}
					}
				}
			}
		
		if (timer <= 0)
			{
			// After the start delay, speed under 100 or no wing adds fixed pitch, roll and yaw
			// torques.
			if (CurrentSpeed < 100 || WingArea <= 0.3f)
				{
				pitchCoEfficient += 2;
				rollCoEfficient += 0.09f;
				yawCoEfficient -= 0.02f;
				}
			}
		if (FlightStick.gameObject.active)
			{
			// With tilt under 0.15 and the stick centred, the same leveling push is applied at
			// double strength.
			if (Mathf.Abs(Input.acceleration.y) < 0.15f && FlightStick.NormalizedX == 0 && FlightStick.NormalizedY == 0 )
				{
				if(Roll > 180)
					{
					float levelPush = 1-(Roll - 180) / 180;
					rollCoEfficient += 2*levelPush;
					}
				else
					{
					float levelPush = Roll / 180;
					rollCoEfficient -= 2*levelPush;
					}
				}
			}
		// Forces act in world space, so side-slip uses world right; the torques below are applied
		// about the body's own axes.
		WeightVector = Vector3.down * Weight;
		ThrustForceVector = transform.forward * thrustCoefficient;
		LiftVector = transform.up * liftCoefficient;
		DragVector = velocityReverse * dragCoefficient;
		SideSlip = Vector3.right* sideSlipCoefficient;
		RollTorque = Vector3.forward * rollCoEfficient;
		YawTorque = Vector3.up * yawCoEfficient;
		PitchTorque = Vector3.right* pitchCoEfficient;

		rigidbody.AddForce(ThrustForceVector, ForceMode.Force);
		rigidbody.AddForce(DragVector, ForceMode.Force);
		rigidbody.AddForce(LiftVector, ForceMode.Force);
		rigidbody.AddForce(WeightVector, ForceMode.Force);
		rigidbody.AddForce(SideSlip, ForceMode.Force);
		rigidbody.AddRelativeTorque(RollTorque);
		rigidbody.AddRelativeTorque(YawTorque);
		rigidbody.AddRelativeTorque(PitchTorque);

		VelocityVector = rigidbody.velocity;

		PlaneLift = liftCoefficient;
		// Euler angles in degrees from 0 to 360; Roll reads RotZ on the next frame.
		RotX = transform.rotation.eulerAngles.x;
		RotY = transform.rotation.eulerAngles.y;
		RotZ = transform.rotation.eulerAngles.z;


		torqueX = 0;
		torqueY = 0;


		// Above a reported 2500, a velocity magnitude of 2000, velocity loses 10% per frame.
		CurrentSpeed = 1.25f*VelocityVector.magnitude;

		if (CurrentSpeed > 2500)
			{
			rigidbody.velocity *= 0.9f;
			}

		// With the defaults at full throttle this burns 40 * 1 * 0.3 * 13 * 100 = 15600 fuel per
		// second.
		CurrentFuel -= Time.deltaTime * (Weight / 5) * (EngineThrust / MaxThrust) * 0.3f * 13 * FuelConsumption;

		//FOV STUFF
		float thrustRatio = EngineThrust / 1000;
		// Full thrust of 800 targets 75 degrees; the view moves 15 degrees per second without
		// overshooting, stays within 20 to 100, and is left alone while the body is kinematic.
		TargetFov = 35 + 50 * thrustRatio;
		if (rigidbody.isKinematic == false)
			{
			float fov = MainCam.camera.fieldOfView;
			if (fov > TargetFov)
				{
				fov -= 15 * Time.deltaTime;
				if (fov < TargetFov) fov = TargetFov;
				}
			else if (fov < TargetFov)
				{
				fov += 15 * Time.deltaTime;
				if (fov > TargetFov) fov = TargetFov;
				}
			MainCam.camera.fieldOfView = fov;
			if (MainCam.camera.fieldOfView > 100)
				MainCam.camera.fieldOfView = 100;
			if (MainCam.camera.fieldOfView < 20)
				MainCam.camera.fieldOfView = 20;
			}
		}
	

	/// <summary>
	/// Draws the vectors from the last UpdateForces call: red lift, green thrust, blue weight,
	/// white velocity, black drag.
	/// </summary>
	public void OnDrawGizmos()
		{
		Vector3 arrow = transform.position;

		Gizmos.color = new Color(1, 0, 0, 1);
		Gizmos.DrawLine(arrow, arrow + LiftVector);

		Gizmos.color = new Color(0, 1, 0, 1);
		Gizmos.DrawLine(arrow, arrow + ThrustForceVector);

		Gizmos.color = new Color(0, 0, 1, 1);
		Gizmos.DrawLine(arrow, arrow +  WeightVector);

		Gizmos.color = new Color(1, 1, 1, 1);
		Gizmos.DrawLine(arrow, arrow  + VelocityVector);

		Gizmos.color = new Color(0, 0, 0, 1);
		Gizmos.DrawLine(arrow, arrow  + DragVector);
		}

	public void TestOutOfBounds()
		{
		if (Altitude <= 0)
			{
			}
		}
	}
