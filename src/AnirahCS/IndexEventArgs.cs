/*
 * Declares an empty sealed EventArgs subclass that adds no data of its own.
 */
using System;

public sealed class IndexEventArgs : EventArgs
{
}
