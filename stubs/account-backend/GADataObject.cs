// Stand-in for the account backend's sign-in data (see UserUtils): the namespace of the network
// it came from.
namespace Ixtarex.GoBackend721
{
	public class GADataObject
	{
		public string Namespace { get; set; }

		public string GetNamespace()
		{
			return Namespace;
		}
	}
}
