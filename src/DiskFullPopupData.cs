/*
 * Popup data recording which disk error occurred: an allocation error or a used-up buffer.
 */
using System;
using System.Collections.Generic;

public class DiskFullPopupData : PopupData
{
    public enum Type
    {
        AllocationError,
        BufferUsed
    }

    public Type ErrorType;

    public DiskFullPopupData(Type type, Action callback = null,
        List<object> quickParameters = null) : base(callback, quickParameters)
    {
        ErrorType = type;
    }
}
