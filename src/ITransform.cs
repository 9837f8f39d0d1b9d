/// <summary>
/// One step of an animation that TransformManager runs on an object.
/// </summary>
public interface ITransform
{
}
