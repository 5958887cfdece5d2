/*
 * Delegate shapes for importing JSON input as values, exporting objects through a writer, and
 * creating wrappers.
 */
namespace LitJson
{
	public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
	public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
	public delegate IJsonWrapper WrapperFactory();
}
