/// <summary>
/// Field type enumeration with a single member, Type1.
/// </summary>
public enum FieldType
{
    Type1
}
