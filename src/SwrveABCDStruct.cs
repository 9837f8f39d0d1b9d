/*
 * Internal value type holding four unsigned 32-bit fields, A to D.
 */
#pragma warning disable
using System;

 internal struct SwrveABCDStruct
 {
 	public UInt32 A;
 	public UInt32 B;
 	public UInt32 C;
 	public UInt32 D;
 }
