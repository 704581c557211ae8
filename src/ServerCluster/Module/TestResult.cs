using System;
using System.Threading.Tasks;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>The outcome of a connection test against an outside service.</summary>
    [Serializable]
    public class TestResult
    {
        public bool IsSuccess { get; set; }

        /// <summary>What the service answered, or why the test failed.</summary>
        public string Message { get; set; }

        /// <summary>Runs a test that returns what the service answered; a failure becomes an unsuccessful result with its reason.</summary>
        public static async Task<TestResult> Run(Func<Task<string>> test)
        {
            try
            {
                return new TestResult { IsSuccess = true, Message = await test().ConfigureAwait(false) };
            }
            catch (Exception ex)
            {
                return new TestResult { IsSuccess = false, Message = ex.GetBaseException().Message };
            }
        }
    }
}
