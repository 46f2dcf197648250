using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EngineTests
    {
        [Fact]
        public void InactiveParentHidesChildFromFind()
        {
            PlayerLoop.Reset();
            GameObject root = new GameObject("Root");
            GameObject child = new GameObject("Child");
            child.transform.parent = root.transform;
            Assert.Same(child, GameObject.Find("Root/Child"));
            root.SetActive(false);
            Assert.Null(GameObject.Find("Child"));
        }
    }
}
