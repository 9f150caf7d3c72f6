/*
 * Checks two framework pieces in process: the object pool reuses and re-parents returned objects,
 * and SaveGameManager writes registered parts and later hands each one its stored text. The pool
 * test caches one object, takes it out and returns it, and expects that same object to be reused
 * before a second one is made. The save test first points GAME_DATA_DIR at a fresh temporary
 * folder.
 */
using System;
using System.IO;
using AFramework;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
	private class Part : ISaveData
	{
		public string Given;
		public object Data;

		public object GetData() { return Data; }
		public void SetData(string data) { Given = data; }
	}

	[Fact]
	public void PooledObjectGoesBackUnderItsPoolAndComesOutActive()
	{
		PooledObject prefab = new GameObject("Pooled").AddComponent<BlockIndicatorObject>();
		ObjectPool.CachePool(prefab, 1);
		ObjectPool pool = ObjectPool.GetPool(prefab);

		PooledObject first = pool.GetObject();
		Transform holder = first.transform.parent;
		Assert.True(first.gameObject.activeSelf);
		Transform ring = new GameObject("Ring").transform;
		first.transform.SetParent(ring);

		first.ReturnToPool();
		Assert.False(first.gameObject.activeSelf);
		Assert.Same(holder, first.transform.parent);
		Assert.Equal(0, ring.childCount);

		Assert.Same(first, pool.GetObject());
		Assert.True(first.gameObject.activeSelf);
		// The pool's one cached object is out again, so this call has to make a new one, which is
		// still placed under the same holder.
		PooledObject second = pool.GetObject();
		Assert.NotSame(first, second);
		Assert.Same(holder, second.transform.parent);
	}

	[Fact]
	public void SaveGameManagerHandsEachPartItsStoredTextOrEmpty()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
		Part stored = new Part { Data = new SoundManager.SoundSaveData { Music = false } };
		SaveGameManager saver = new SaveGameManager();
		saver.RegisterOptionalData("sound-test", stored);
		saver.Save(false, true);

		Part loaded = new Part();
		Part missing = new Part();
		SaveGameManager loader = new SaveGameManager();
		loader.RegisterOptionalData("sound-test", loaded);
		loader.RegisterMandatoryData("missing-test", missing);
		// Load(true, false) loads only the mandatory part, so the stored optional part is not
		// handed over yet and the missing mandatory one gets an empty string.
		loader.Load(true, false);
		Assert.Null(loaded.Given);
		Assert.Equal(string.Empty, missing.Given);

		loader.Load(false, true);
		Assert.False(JsonUtility.FromJson<SoundManager.SoundSaveData>(loaded.Given).Music);
	}
}
