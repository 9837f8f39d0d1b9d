/// <summary>
/// A pool of one existing element: every Pop gives that same element.
/// </summary>
public class DynamicTableSingleObjectPool : AbstractPool<DynamicTableElement>
{
	private readonly DynamicTableElement element;

	public DynamicTableSingleObjectPool(DynamicTableElement element)
	{
		this.element = element;
	}

	protected override DynamicTableElement CreateElement()
	{
		return element;
	}
}
