using System;
using UnityEngine.UI;
using UnityEngine;
#if NETFX_CORE && (ENABLE_IL2CPP || NETFX_CORE)
#endif

namespace PlayFab.UUnit
{
    [AttributeUsage(AttributeTargets.Method)]
    public class UUnitTestAttribute : System.Attribute
    {
        public UUnitTestAttribute() {}
    }

    /// <summary>
    /// Runs the collected tests over multiple frames, one test per Update.
    /// </summary>
    public class UnityIncrementalTestRunner : MonoBehaviour
    {
        UUnitTestSuite suite = new UUnitTestSuite();
        
        public void Start()
        {
            suite.FindAndAddAllTestCases(typeof(UUnitTestCase));
        }

        public void Update()
        {
            if (suite.RunOneTest())
            {
                // some message to debug
                UUnitTestResult result = suite.GetResults();
                UnityEngine.Debug.Log(result.Summary());

                // when we're done, destroy the gameobject to exit.
                Destroy(this.gameObject);
            }
        }

    }

}
