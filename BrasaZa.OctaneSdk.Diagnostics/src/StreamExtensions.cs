/*
 * Adds memory-based ReadAsync and WriteAsync overloads to Stream. Each one unwraps the memory into
 * its backing array segment and calls the array-based Stream method with that segment's array,
 * offset and count.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace BrasaZa.OctaneSdk.Diagnostics
{
  internal static class StreamExtensions
  {
    private static ArraySegment<byte> GetArray(ReadOnlyMemory<byte> memory)
    {
      // Memory that is not backed by a managed array cannot be unwrapped, so both overloads throw
      // InvalidOperationException for it.
      if (!MemoryMarshal.TryGetArray(memory, out var result))
      {
        throw new InvalidOperationException("Buffer backed by array was expected");
      }

      return result;
    }

    public static async Task<int> ReadAsync(this Stream stream, ReadOnlyMemory<byte> memory, CancellationToken cancellationToken = new CancellationToken())
    {
      ArraySegment<byte> segment = GetArray(memory);
      return await stream.ReadAsync(segment.Array, segment.Offset, segment.Count, cancellationToken)
        .ConfigureAwait(false);
    }

    public static async Task WriteAsync(this Stream stream, ReadOnlyMemory<byte> memory, CancellationToken cancellationToken = new CancellationToken())
    {
      ArraySegment<byte> segment = GetArray(memory);
      await stream.WriteAsync(segment.Array, segment.Offset, segment.Count, cancellationToken)
        .ConfigureAwait(false);
    }
  }
}
