namespace Ixtarex.Templates
{
	public static class TemplateExtensions
	{
	}
}
