/*
 * Storage results: NoError, or a failure to save, delete or update, or invalid parameters.
 */
namespace Ixtarex.Engine
{
	public enum StorageError
	{
		NoError,
		CannotSave,
		CannotDelete,
		InvalidParams,
		CannotUpdate
	}
}
