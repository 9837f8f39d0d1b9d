/// <summary>
/// Callback type that receives the old and the new Scene during loading.
/// </summary>
public delegate void SceneLoadingDelegate(Scene oldScene, Scene newScene);
