/*
 * Implementers provide one parameterless method to run at startup.
 */
using UnityEngine;

public interface IExecuteOnStartup {
    void ExecuteStartup();
}
