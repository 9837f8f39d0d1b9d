/*
 * Checks reuse order and bookkeeping for three kinds of pool. The first is a generic adapter with
 * create, pop and push callbacks. The second hands out script objects and puts them back under a
 * root transform when pushed. The third is a prefab pool that names its instances and deletes idle
 * ones on Clear.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PoolTests : EngineTest
{
	[Fact]
	public void PoolsReuseTheLastPushedElementAndCreateWhenEmpty()
	{
		var log = new List<string>();
		int made = 0;
		var pool = new PoolAdapter<string>(() => "e" + ++made, e => log.Add("pop " + e), e => log.Add("push " + e));
		var list = new List<string>();
		PoolHelper.ResizeListWithPool(ref list, pool, 3);
		PoolHelper.ResizeListWithPool(ref list, pool, 1);
		Assert.Equal(new[] { "e1" }, list);
		PoolHelper.ResizeListWithPool(ref list, pool, 2);
		Assert.Equal(new[] { "e1", "e2" }, list);
		Assert.Equal(3, pool.CreatedCount);
		// Shrinking pushes from the end of the list, e3 then e2, and growing pops the last pushed,
		// e2. The pop callback also runs on newly created elements.
		Assert.Equal(new[] { "pop e1", "pop e2", "pop e3", "push e3", "push e2", "pop e2" }, log);

		Transform root = new GameObject("Root").transform;
		var scripts = new GameObjectWithScriptPool<Camera>(root);
		Camera camera = scripts.Pop();
		camera.transform.parent = null;
		scripts.Push(camera);
		Assert.Same(root, camera.transform.parent);
		Assert.Same(camera, scripts.Pop());
		Assert.IsType<LineRenderer>(new GameObjectWithScriptPool<Renderer, LineRenderer>(root).Pop());

		var prefab = new GameObject("Vip", typeof(SpriteRenderer));
		prefab.SetActive(false);
		Transform shown = new GameObject("Shown").transform;
		var components = new PrefabComponentPool<SpriteRenderer>(prefab, root, shown);
		SpriteRenderer first = components.Pop();
		// Instances are named after the prefab plus a counter. They sit under the shown transform
		// while out, and go back under the root, inactive, when pushed.
		Assert.Equal("Vip_1", first.gameObject.name);
		Assert.Same(shown, first.transform.parent);
		components.Push(first);
		Assert.False(first.gameObject.activeSelf);
		Assert.Same(root, first.transform.parent);
		Assert.Same(first, components.Pop());
	}

	[Fact]
	public void ClearDeletesTheIdleElementsAndTheNextPopCreatesAFreshOne()
	{
		var prefab = new GameObject("Vip", typeof(SpriteRenderer));
		prefab.SetActive(false);
		var pool = new PrefabComponentPool<SpriteRenderer>(prefab, new GameObject("Root").transform);
		SpriteRenderer first = pool.Pop();
		SpriteRenderer kept = pool.Pop();
		pool.Push(first);
		pool.Clear();
		// The frame lets the destruction take effect, after which Unity's == reports the object as
		// null.
		Host.RunFrame(0.02f);
		Assert.True(first == null);
		Assert.True(kept != null);
		SpriteRenderer next = pool.Pop();
		Assert.True(next != null);
		// The name counter keeps going after Clear, so the next instance is the third.
		Assert.Equal("Vip_3", next.gameObject.name);
	}
}
