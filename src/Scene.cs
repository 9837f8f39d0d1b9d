/// <summary>
/// A game scene, as a scene loader hands it to SceneLoadingDelegate.
/// </summary>
public class Scene
{
	public string Name;
}
