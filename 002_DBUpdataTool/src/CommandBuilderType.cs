/*
 * Bit flags for the adapter commands to generate; All is 7, the three other bits combined.
 */
using System;

namespace DBUpdataTool
{
    /// <summary>
    /// DataAdapter 自动生成的命令类型，可组合
    /// </summary>
    [Flags]
    public enum CommandBuilderType
    {
        None = 0,
        DeleteCommand = 1,
        UpdateCommand = 2,
        InsertCommand = 4,
        All = DeleteCommand | UpdateCommand | InsertCommand
    }
}
