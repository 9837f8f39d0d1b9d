/// <summary>
/// Useful predicates, implemented only to facilitate use of predicates
/// </summary>
public static class Predicates<T>
{
	/// <summary>
	/// Method-group helpers to pass where a predicate over T is expected.
	/// </summary>
	public static bool All(T obj)
	{
		return true;
	}
	
	public static bool None(T obj)
	{
		return false;
	}
	public static bool NotNull(T obj)
	{
		// For a value type T this is always true.
		return obj != null;
	}
	
	public static bool IsNull(T obj)
	{
		return obj == null;
	}
}
