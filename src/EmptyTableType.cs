/// <summary>
/// Which list an empty-table panel stands in for.
/// </summary>
public enum EmptyTableType {
	Type_Created,
	Type_Made,
	Type_Received
}
