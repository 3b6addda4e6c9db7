/*
 * A sensor returns an untyped reading from Read and is released with Dispose.
 */
using System;

namespace SelveLix.Common
{
    public interface ISensor
    {
        Object Read();
        void Dispose();
    }
}
