/*
 * Replaces five native physics entries with static unmanaged functions that record their inputs or
 * answer from static fields, so the physics wrappers can be checked against chosen answers. The
 * constructor resets that shared state and installs the functions before each test, and Dispose
 * clears them after it. Tests set contactA, contactB, contacts and awake to decide what a physics
 * step or an awake check returns, then read attached and materials to see what the wrappers passed
 * down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Engine;
using Ixtarex.Templates;
using PhysicsBox2D.Script;
using Program.Tests.OnlineServices;
using Xunit;

namespace Program.Tests.Physics
{
	/// <summary>
	/// 2D physics on the native core's stand-in: a body starts where its object is with the
	/// object's colliders, and carries the object along while the simulation has it awake; the
	/// physics step hands each contact to both colliders. Where the simulation answers (a body
	/// awake, the contacts of a step), the test answers in the native core's place; the physics
	/// materials come from the library's table.
	/// </summary>
	[Collection("Start")]
	public unsafe class PhysicsTests : IDisposable
	{
		/// <summary>
		/// Collider handles in the order AttachCollider receives them.
		/// </summary>
		static readonly List<IntPtr> attached = new List<IntPtr>();
		/// <summary>
		/// Each material set on a collider, written as bounciness/friction.
		/// </summary>
		static readonly List<string> materials = new List<string>();
		/// <summary>
		/// The pair of collider handles that ContactsBeginData writes into every contact.
		/// </summary>
		static IntPtr contactA, contactB;
		/// <summary>
		/// What ContactsBeginCount returns; 0 makes a step report no contacts.
		/// </summary>
		static int contacts;
		/// <summary>
		/// What IsAwake returns: 1 for awake, 0 for asleep.
		/// </summary>
		static byte awake;

		/// <summary>
		/// The constructor installs by index into this array and Dispose clears every name in it,
		/// so the order must match the constructor's.
		/// </summary>
		static readonly string[] entries =
		{
			"RigidBody2D_AttachCollider", "RigidBody2D_IsAwake", "PhysicsBox2D_GetContactsBeginCount", "PhysicsBox2D_GetContactsBeginData",
			"Collider2D_SetCurrentPhysicsMaterial",
		};

		/// <summary>
		/// The fields are static and shared by all tests, so each test starts from no colliders, no
		/// materials, no contacts and an awake body.
		/// </summary>
		public PhysicsTests()
		{
			Stubs.NativeStandIn.Map(typeof(RigidBody2D).Assembly);
			attached.Clear();
			materials.Clear();
			contacts = 0;
			awake = 1;
			// Each function pointer type gives the entry's parameters and result, and the compiler
			// checks it against the target method's signature.
			StandInOverrides.Set(entries[0], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, void>)&AttachCollider);
			StandInOverrides.Set(entries[1], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, byte>)&IsAwake);
			StandInOverrides.Set(entries[2], (IntPtr)(delegate* unmanaged[Cdecl]<int>)&ContactsBeginCount);
			StandInOverrides.Set(entries[3], (IntPtr)(delegate* unmanaged[Cdecl]<int, IntPtr, void>)&ContactsBeginData);
			StandInOverrides.Set(entries[4], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, PhysicsMaterial, void>)&SetCurrentPhysicsMaterial);
		}

		/// <summary>
		/// xUnit calls Dispose after every test, even a failing one, so no override outlives its
		/// test.
		/// </summary>
		public void Dispose()
		{
			foreach (string entry in entries)
				StandInOverrides.Set(entry, IntPtr.Zero);
		}

		/// <summary>
		/// An UnmanagedCallersOnly method must be static and cannot capture locals, which is why
		/// the callbacks share state through static fields.
		/// </summary>
		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void AttachCollider(IntPtr body, IntPtr collider)
		{
			attached.Add(collider);
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static byte IsAwake(IntPtr body)
		{
			return awake;
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static int ContactsBeginCount()
		{
			return contacts;
		}

		/// <summary>
		/// The index is ignored: every contact of a step is the same pair. data points to a
		/// ContactData2D the caller provides.
		/// </summary>
		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void ContactsBeginData(int index, IntPtr data)
		{
			*(ContactData2D*)data = new ContactData2D { colliderA = contactA, colliderB = contactB };
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void SetCurrentPhysicsMaterial(IntPtr collider, PhysicsMaterial material)
		{
			// The invariant culture keeps the decimal point a dot, so 0.125 is written "0.125"
			// whatever the machine's culture.
			materials.Add(material.bounciness.ToString(System.Globalization.CultureInfo.InvariantCulture) + "/" + material.friction.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// The native handle the wrapper holds, which is what the callbacks receive.
		/// </summary>
		static IntPtr Native(object wrapper)
		{
			return ((INativeReference)wrapper).Self;
		}

		[Fact]
		public void ABodyStartsAtItsObjectWithItsCollidersAndCarriesItAlongWhileAwake()
		{
			var ball = new GameObject("ball");
			ball.WorldPosition = new Vector3(1, 2, 5);
			var box = ball.AddComponent<BoxCollider2D>();
			var circle = ball.AddComponent<CircleCollider2D>();
			var body = ball.AddComponent<RigidBody2D>();

			// Both colliders are attached when the body is added, in the order they were added.
			Assert.Equal(new[] { Native(box), Native(circle) }, attached);

			// The simulation moves the body; the object follows, keeping its depth.
			body.SetPosition(new Vector2(3, 4));
			body.SetRotation(Angle.FromDegrees(90));
			// With awake at 1, OnUpdate moves the object to the body's position, keeping z at 5.
			body.OnUpdate();

			Assert.Equal(new Vector3(3, 4, 5), ball.WorldPosition);
			// A 90 degree turn maps the right vector (1,0,0) onto (0,1,0), compared to 4 decimal
			// places.
			Vector3 right = ball.WorldRotation * Vector3.Right;
			Assert.Equal(0f, right.X, 4);
			Assert.Equal(1f, right.Y, 4);
		}

		[Fact]
		public void EachPhysicsFrameOfTheWorldStepsThePhysicsAndHandsOnItsContacts()
		{
			var seen = new List<string>();
			// Exactly two entries are expected, so the contact is reported by one step before the
			// second callback sets the count back to 0.
			StartedProgram.Run(Path.GetTempPath(),
				application =>
				{
					var root = application.World.Root;
					root.AddChild(new GameObject(application.World, "Physics"));
					root.GetChild("Physics").AddComponent<Ixtarex.Engine.PhysicsBox2D>();
					var ball = new GameObject(application.World, "Ball");
					root.AddChild(ball);
					var wall = new GameObject(application.World, "Wall");
					root.AddChild(wall);
					var ballCollider = ball.AddComponent<CircleCollider2D>();
					var wallCollider = wall.AddComponent<BoxCollider2D>();
					ballCollider.OnCollisionEnter2D += data => seen.Add(data.collider.GameObject.Name + " hit " + data.incomingCollider.GameObject.Name);
					wallCollider.OnCollisionEnter2D += data => seen.Add(data.collider.GameObject.Name + " hit " + data.incomingCollider.GameObject.Name);
					// The handles are read once both colliders exist, so the contact names these
					// two.
					contactA = Native(ballCollider);
					contactB = Native(wallCollider);
					contacts = 1;
				},
				application => contacts = 0);

			Assert.Equal(new[] { "Ball hit Wall", "Wall hit Ball" }, seen);
		}

		[Fact]
		public void CollidersTakeTheLibrarysMaterialsByNameAndRefuseAnUnknownOne()
		{
			string folder = Path.Combine(Path.GetTempPath(), "physics-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "PhysicsMaterials.json"),
				@"[ { ""Id"": ""default"", ""Bounciness"": 0.25, ""Friction"": 0.5 }, { ""Id"": ""ice"", ""Bounciness"": 0, ""Friction"": 0.125 } ]");
			try
			{
				StartedProgram.Run(folder, application =>
				{
					// The library as a level's template makes it, with its table's file.
					RuntimeHelpers.RunClassConstructor(typeof(TemplateSystem).TypeHandle);
					// Node "0" of the component list names the library type and its table file;
					// converting the node makes the GameObject as a level's template would.
					var components = new TArray("Components");
					components.SetNode("0", new TObject(new TValue(TNode.TypeName, "Ixtarex.Engine.PhysicsMaterialLibrary"), new TValue("FileName", "PhysicsMaterials.json")));
					application.World.Root.AddChild((GameObject)new TObject(new TValue(TNode.TypeName, typeof(GameObject).FullName), new TValue("Name", "Physics"), components)
						.ConvertToNodeType(new TemplateContext(), typeof(GameObject)));

					var wall = new GameObject("wall").AddComponent<BoxCollider2D>();
					// Only this call reaches the native side: the expected record "0/0.125" is the
					// ice row of the table.
					wall.Material = "ice";
					// The unknown name is refused with an exception whose message quotes it.
					var failure = Assert.Throws<Exception>(() => wall.Material = "lava");
					Assert.Contains("\"lava\"", failure.Message);
				});
			}
			finally
			{
				Directory.Delete(folder, true);
			}

			// Checked after the run, once the folder is gone; the record was made while the
			// program ran.
			Assert.Equal(new[] { "0/0.125" }, materials);
		}

		[Fact]
		public void ASleepingOrStaticBodyLeavesItsObjectWhereItIs()
		{
			var ball = new GameObject("ball");
			ball.WorldPosition = new Vector3(1, 2, 5);
			var body = ball.AddComponent<RigidBody2D>();
			body.SetPosition(new Vector2(3, 4));

			// With awake at 0, OnUpdate leaves the object at (1,2,5) although the body was moved
			// to (3,4).
			awake = 0;
			body.OnUpdate();
			Assert.Equal(new Vector3(1, 2, 5), ball.WorldPosition);

			awake = 1;
			// The body is awake again but static, and the object still stays where it is.
			body.BodyType = RigidBodyType2D.Static;
			body.OnUpdate();
			Assert.Equal(new Vector3(1, 2, 5), ball.WorldPosition);
		}

		[Fact]
		public void AContactReachesBothCollidersEachWithItsOwnSideFirstOrAsATrigger()
		{
			var physics = new GameObject("physics").AddComponent<Ixtarex.Engine.PhysicsBox2D>();
			var ball = new GameObject("ball");
			var ballCollider = ball.AddComponent<CircleCollider2D>();
			var ballBody = ball.AddComponent<RigidBody2D>();
			var wall = new GameObject("wall").AddComponent<BoxCollider2D>();
			var seen = new List<string>();
			// Each handler records whether it sees itself as the collider, the other as the
			// incoming one, and the ball's body.
			ballCollider.OnCollisionEnter2D += data => seen.Add((data.collider == ballCollider) + " " + (data.incomingCollider == wall) + " " + (data.rigidBody == ballBody));
			wall.OnCollisionEnter2D += data => seen.Add((data.collider == wall) + " " + (data.incomingCollider == ballCollider) + " " + (data.incomingRigidBody == ballBody));
			ballCollider.OnTriggerEnter2D += other => seen.Add("ball triggered by wall: " + (other == wall));
			wall.OnTriggerEnter2D += other => seen.Add("wall triggered by ball: " + (other == ballCollider));

			contacts = 1;
			contactA = Native(ballCollider);
			contactB = Native(wall);
			// One contact in the step gives one entry for each of the two colliders.
			physics.UpdatePhysics(1 / 30f);
			Assert.Equal(new[] { "True True True", "True True True" }, seen);

			seen.Clear();
			// Making one side a trigger turns the same contact into trigger events on both
			// colliders.
			wall.IsTrigger = true;
			physics.UpdatePhysics(1 / 30f);
			Assert.Equal(new[] { "ball triggered by wall: True", "wall triggered by ball: True" }, seen);

			// A disabled world steps nothing; a contact with a collider it doesn't know is dropped.
			seen.Clear();
			physics.PhysicsUpdateState = Ixtarex.Engine.PhysicsBox2D.UpdateState.Disabled;
			physics.UpdatePhysics(1 / 30f);
			physics.PhysicsUpdateState = Ixtarex.Engine.PhysicsBox2D.UpdateState.Enabled;
			// An address that is no collider's handle.
			contactB = (IntPtr)0x1234;
			physics.UpdatePhysics(1 / 30f);
			Assert.Empty(seen);
		}
	}
}
