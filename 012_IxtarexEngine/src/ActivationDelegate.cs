namespace Ixtarex.Engine
{
	/// <summary>
	/// Called with an object whose activation changed (GameObject.OnDeactivated).
	/// </summary>
	public delegate void ActivationDelegate(GameObject gameObject);
}
