/*
 * Signals that an expected storage update never arrived.
 */
using System;

namespace IAStorUI.Model;

public class StorageNotUpdatedException : Exception
{
    public StorageNotUpdatedException()
        : base("Storage update was not received.")
    {
    }
}
