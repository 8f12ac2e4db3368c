internal partial class Module1
{
    /// <summary>
    /// The first int of the buffer holds its data pointer. AllocateTempBuffer and AllocateTempBytes
    /// set it to buffer+4 for small requests, so only a different address came from AllocateHeap
    /// and needs FreeHeapBuffer. Calling this on a buffer whose first word was never set would free
    /// whatever that word holds.
    /// </summary>
    internal unsafe static void FreeTempBuffer(ATL.lz* buffer)
    {
        if (*(int*)buffer != unchecked(checked((nint)buffer + 4)))
        {
            FreeHeapBuffer(buffer);
        }
    }

    /// <summary>
    /// nElements counts 2-byte characters, so MultiplyChecked doubles it and calls elq if the
    /// product passes uint.MaxValue. Requests of up to 128 bytes use the area starting 4 bytes into
    /// the buffer object; larger ones go to malloc. For example, 64 characters give 128 bytes and
    /// stay inline, while 65 give 130 and go to the heap.
    /// </summary>
    internal unsafe static char* AllocateTempBuffer(ATL.lz* buffer, uint nElements)
    {
        uint byteCount = MultiplyChecked(nElements, 2u);
        // The threshold is in bytes after doubling, so this tests the element count against 64.
        if (byteCount > 128)
        {
            AllocateHeap(buffer, byteCount);
        }
        else
        {
            *(int*)buffer = (int)((nint)buffer + 4);
        }

        // Reads the address back from the first word, so the caller gets the same pointer that
        // GetBuffer and FreeTempBuffer later see.
        return (char*)*(int*)buffer;
    }

    /// <summary>
    /// Builds a string copied from _Right. The words at offsets 16 and 20 are the length and
    /// capacity that GetStringLength, TidyString and IsInsideString read, so they are zeroed first.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static std.gw* ConstructString(std.gw* str, std.gw* _Right)
    {
        *(int*)unchecked(checked((nint)str + 16)) = 0;
        *(int*)unchecked(checked((nint)str + 20)) = 0;
        // With _Built false, TidyString skips its heap-release branch and only writes the empty
        // inline state: capacity 15, length 0 and a zero byte at offset 0. The zeroed words
        // therefore never reach delete.
        TidyString(str, _Built: false, 0u);
        // Hands _Right to fkb with position 0 and count uint.MaxValue once the target is in a
        // valid empty state.
        fkb(str, _Right, 0u, uint.MaxValue);
        return str;
    }

    /// <summary>
    /// Builds a string from a zero-terminated byte string. _Ptr is dereferenced at once, so it must
    /// not be null.
    /// </summary>
    internal unsafe static std.gw* ConstructString(std.gw* str, sbyte* _Ptr)
    {
        *(int*)unchecked(checked((nint)str + 16)) = 0;
        *(int*)unchecked(checked((nint)str + 20)) = 0;
        TidyString(str, _Built: false, 0u);
        // strlen runs only when the first byte is nonzero. An empty C string therefore yields
        // count 0 directly.
        uint count = ((*_Ptr == 0) ? 0u : strlen(_Ptr));
        fkb(str, _Ptr, count);
        return str;
    }

    internal unsafe static void DestroyString(std.gw* str)
    {
        // Passing _Built true lets TidyString release a heap block when capacity is 16 or more.
        // The string is then left in the empty inline state with length 0, so a second call finds
        // capacity 15 and frees nothing.
        TidyString(str, _Built: true, 0u);
    }

    /// <summary>
    /// Copies the bool at offset 4, the double at 8 and the ints at 16 and 20 from rhs. The first
    /// four bytes of target are left unchanged, and target is returned so calls can be chained.
    /// </summary>
    internal unsafe static nl* Assign(nl* target, nl* rhs)
    {
        *(bool*)unchecked(checked((nint)target + 4)) = *(bool*)unchecked(checked((nint)rhs + 4));
        *(double*)unchecked(checked((nint)target + 8)) = *(double*)unchecked(checked((nint)rhs + 8));
        *(int*)unchecked(checked((nint)target + 16)) = *(int*)unchecked(checked((nint)rhs + 16));
        *(int*)unchecked(checked((nint)target + 20)) = *(int*)unchecked(checked((nint)rhs + 20));
        return target;
    }

    internal unsafe static nm* Assign(nm* target, nm* rhs)
    {
        *(bool*)unchecked(checked((nint)target + 4)) = *(bool*)unchecked(checked((nint)rhs + 4));
        *(double*)unchecked(checked((nint)target + 8)) = *(double*)unchecked(checked((nint)rhs + 8));
        *(int*)unchecked(checked((nint)target + 16)) = *(int*)unchecked(checked((nint)rhs + 16));
        *(int*)unchecked(checked((nint)target + 20)) = *(int*)unchecked(checked((nint)rhs + 20));
        return target;
    }

    /// <summary>
    /// Copies the header fields at 4, 8 and 12, then three 24-byte blocks at offsets 16, 40 and 64
    /// field by field. Each block has the same bool/double/int/int layout copied by the CDistance
    /// Assign. It then copies the int at 88 and the double at 96. The first four bytes of each
    /// block and of the whole object are not copied.
    /// </summary>
    internal unsafe static no* Assign(no* target, no* rhs)
    {
        *(bool*)unchecked(checked((nint)target + 4)) = *(bool*)unchecked(checked((nint)rhs + 4));
        *(int*)unchecked(checked((nint)target + 8)) = *(int*)unchecked(checked((nint)rhs + 8));
        *(int*)unchecked(checked((nint)target + 12)) = *(int*)unchecked(checked((nint)rhs + 12));
        *(bool*)unchecked(checked((nint)target + 16 + 4)) = *(bool*)unchecked(checked((nint)rhs + 16 + 4));
        *(double*)unchecked(checked((nint)target + 16 + 8)) = *(double*)unchecked(checked((nint)rhs + 16 + 8));
        *(int*)unchecked(checked((nint)target + 16 + 16)) = *(int*)unchecked(checked((nint)rhs + 16 + 16));
        *(int*)unchecked(checked((nint)target + 16 + 20)) = *(int*)unchecked(checked((nint)rhs + 16 + 20));
        *(bool*)unchecked(checked((nint)target + 40 + 4)) = *(bool*)unchecked(checked((nint)rhs + 40 + 4));
        *(double*)unchecked(checked((nint)target + 40 + 8)) = *(double*)unchecked(checked((nint)rhs + 40 + 8));
        *(int*)unchecked(checked((nint)target + 40 + 16)) = *(int*)unchecked(checked((nint)rhs + 40 + 16));
        *(int*)unchecked(checked((nint)target + 40 + 20)) = *(int*)unchecked(checked((nint)rhs + 40 + 20));
        *(bool*)unchecked(checked((nint)target + 64 + 4)) = *(bool*)unchecked(checked((nint)rhs + 64 + 4));
        *(double*)unchecked(checked((nint)target + 64 + 8)) = *(double*)unchecked(checked((nint)rhs + 64 + 8));
        *(int*)unchecked(checked((nint)target + 64 + 16)) = *(int*)unchecked(checked((nint)rhs + 64 + 16));
        *(int*)unchecked(checked((nint)target + 64 + 20)) = *(int*)unchecked(checked((nint)rhs + 64 + 20));
        *(int*)unchecked(checked((nint)target + 88)) = *(int*)unchecked(checked((nint)rhs + 88));
        *(double*)unchecked(checked((nint)target + 96)) = *(double*)unchecked(checked((nint)rhs + 96));
        return target;
    }

    /// <summary>
    /// Same four-field copy as the other small Assign overloads: bool at 4, double at 8, ints at 16
    /// and 20.
    /// </summary>
    internal unsafe static CDistance* Assign(CDistance* target, CDistance* source)
    {
        *(bool*)unchecked(checked((nint)target + 4)) = *(bool*)unchecked(checked((nint)source + 4));
        *(double*)unchecked(checked((nint)target + 8)) = *(double*)unchecked(checked((nint)source + 8));
        *(int*)unchecked(checked((nint)target + 16)) = *(int*)unchecked(checked((nint)source + 16));
        *(int*)unchecked(checked((nint)target + 20)) = *(int*)unchecked(checked((nint)source + 20));
        return target;
    }

    /// <summary>
    /// Same inline-or-heap choice as AllocateTempBuffer, but nBytes is already a byte count, so
    /// there is no multiplication and no overflow check. For example, 128 stays inline and 129 goes
    /// to malloc.
    /// </summary>
    internal unsafe static char* AllocateTempBytes(ATL.lz* buffer, uint nBytes)
    {
        if (nBytes > 128)
        {
            AllocateHeap(buffer, nBytes);
        }
        else
        {
            *(int*)buffer = (int)((nint)buffer + 4);
        }

        return (char*)*(int*)buffer;
    }

    internal unsafe static void FreeHeapBuffer(ATL.lz* buffer)
    {
        // Frees the address in the first word. That is only valid when AllocateHeap stored it,
        // which is why FreeTempBuffer screens out the inline address first.
        free(*(void**)(nint)buffer);
    }

    /// <summary>
    /// Replaces the string's text with a C string. It uses the same guard, so an empty input gives
    /// count 0 without calling strlen, and the result of fkb is returned as is.
    /// </summary>
    internal unsafe static std.gw* AssignCString(std.gw* str, sbyte* _Ptr)
    {
        uint count = ((*_Ptr == 0) ? 0u : strlen(_Ptr));
        return fkb(str, _Ptr, count);
    }

    internal unsafe static uint GetStringLength(std.gw* str)
    {
        // The length word sits at offset 16. TidyString writes it and IsInsideString uses it as
        // the end of the valid text.
        return (uint)(*(int*)unchecked((nint)str + 16));
    }

    /// <summary>
    /// Layout used here: capacity is at offset 20 and length at 16. A capacity of 16 or more means
    /// the text lives in a heap block whose address is in the first word. Otherwise the text starts
    /// at offset 0 of the object itself. After the reset, capacity is 15, so the text plus the
    /// terminator written at offset _Newsize fit inline only when _Newsize is at most 15.
    /// </summary>
    internal unsafe static void TidyString(std.gw* str, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool _Built, uint _Newsize)
    {
        if (_Built && 16u <= (uint)(*(int*)unchecked((nint)str + 20)))
        {
            // The heap address must be saved before memcpy, because the copy targets offset 0 and
            // overwrites the very word that held it.
            sbyte* heapText = (sbyte*)*(int*)str;
            // Keeps the first _Newsize bytes by moving them from the heap block into the inline
            // area before the block is deleted. With _Newsize 0 nothing is copied.
            if (0u < _Newsize)
            {
                memcpy(str, heapText, _Newsize);
            }

            delete(heapText);
        }

        *(int*)unchecked(checked((nint)str + 20)) = 15;
        *(int*)unchecked(checked((nint)str + 16)) = (int)_Newsize;
        *(sbyte*)unchecked(checked((nint)_Newsize + (nint)str)) = 0;
    }

    /// <summary>
    /// Returns allocator unchanged and touches no state.
    /// </summary>
    internal unsafe static std.nw* ConstructAllocator(std.nw* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// Zeros only the words at offsets 16 and 20. The rest of value is left as is, and the
    /// allocator argument is not read.
    /// </summary>
    internal unsafe static std.nx* ConstructStringValue(std.nx* value, std.nw* allocator)
    {
        *(int*)unchecked(checked((nint)value + 16)) = 0;
        *(int*)unchecked(checked((nint)value + 20)) = 0;
        return value;
    }

    /// <summary>
    /// Returns result unchanged and never reads source. The overload below behaves the same way.
    /// </summary>
    internal unsafe static std.ny* RebindAllocator(std.nx* source, std.ny* result)
    {
        return result;
    }

    internal unsafe static std.ny* RebindAllocator(std.ny* source, std.ny* result)
    {
        return result;
    }

    /// <summary>
    /// Same four-field copy (offsets 4, 8, 16, 20) as the other Assign overloads.
    /// </summary>
    internal unsafe static nk* Assign(nk* target, nk* rhs)
    {
        *(bool*)unchecked(checked((nint)target + 4)) = *(bool*)unchecked(checked((nint)rhs + 4));
        *(double*)unchecked(checked((nint)target + 8)) = *(double*)unchecked(checked((nint)rhs + 8));
        *(int*)unchecked(checked((nint)target + 16)) = *(int*)unchecked(checked((nint)rhs + 16));
        *(int*)unchecked(checked((nint)target + 20)) = *(int*)unchecked(checked((nint)rhs + 20));
        return target;
    }

    /// <summary>
    /// Stores Value at offset 8 and Units at 16, then clears the flag at 4. The int at 20 is left
    /// untouched, and GetValue and GetUnits read back the same offsets.
    /// </summary>
    internal unsafe static void SetValue(nk* target, double Value, DistUnitsEnum Units)
    {
        *(double*)unchecked(checked((nint)target + 8)) = Value;
        *(int*)unchecked(checked((nint)target + 16)) = (int)Units;
        *(bool*)unchecked(checked((nint)target + 4)) = false;
    }

    internal unsafe static double GetValue(nk* target)
    {
        return *(double*)unchecked(checked((nint)target + 8));
    }

    internal unsafe static DistUnitsEnum GetUnits(nk* target)
    {
        // Casts the stored int back to DistUnitsEnum without checking that it names a defined
        // member.
        return (DistUnitsEnum)(*(int*)unchecked(checked((nint)target + 16)));
    }

    /// <summary>
    /// Each Set method writes a single-bit kind code at offset 12: 1 here, then 2, 4, 8, 16, 32,
    /// 64, 128 and 256 in the setters below. This one sets the flag at offset 4 of the object and
    /// of each block at 16, 40 and 64, and zeros the table word at 88 and the double at 96.
    /// </summary>
    internal unsafe static void SetEmpty(no* distribution)
    {
        *(bool*)unchecked(checked((nint)distribution + 4)) = true;
        *(int*)unchecked(checked((nint)distribution + 12)) = 1;
        *(bool*)unchecked(checked((nint)distribution + 16 + 4)) = true;
        *(bool*)unchecked(checked((nint)distribution + 40 + 4)) = true;
        *(bool*)unchecked(checked((nint)distribution + 64 + 4)) = true;
        *(int*)unchecked(checked((nint)distribution + 88)) = 0;
        *(double*)unchecked(checked((nint)distribution + 96)) = 0.0;
    }

    /// <summary>
    /// Clears the object's flag at 4 and writes kind 2. Value goes into the block at 16, while the
    /// blocks at 40 and 64 get only their flag set. Their other fields keep whatever they held
    /// before.
    /// </summary>
    internal unsafe static void SetConstant(no* distribution, CDistance* Value)
    {
        *(bool*)unchecked(checked((nint)distribution + 4)) = false;
        *(int*)unchecked(checked((nint)distribution + 12)) = 2;
        *(bool*)unchecked(checked((nint)distribution + 16 + 4)) = *(bool*)unchecked(checked((nint)Value + 4));
        *(double*)unchecked(checked((nint)distribution + 16 + 8)) = *(double*)unchecked(checked((nint)Value + 8));
        *(int*)unchecked(checked((nint)distribution + 16 + 16)) = *(int*)unchecked(checked((nint)Value + 16));
        *(int*)unchecked(checked((nint)distribution + 16 + 20)) = *(int*)unchecked(checked((nint)Value + 20));
        *(bool*)unchecked(checked((nint)distribution + 40 + 4)) = true;
        *(bool*)unchecked(checked((nint)distribution + 64 + 4)) = true;
        *(int*)unchecked(checked((nint)distribution + 88)) = 0;
        *(double*)unchecked(checked((nint)distribution + 96)) = 0.0;
    }

    /// <summary>
    /// Kind 4 uses two blocks: Min at 16 and Max at 40. Only the block at 64 is flagged. No check
    /// that Min is below Max is made.
    /// </summary>
    internal unsafe static void SetUniform(no* distribution, CDistance* Min, CDistance* Max)
    {
        *(bool*)unchecked(checked((nint)distribution + 4)) = false;
        *(int*)unchecked(checked((nint)distribution + 12)) = 4;
        *(bool*)unchecked(checked((nint)distribution + 16 + 4)) = *(bool*)unchecked(checked((nint)Min + 4));
        *(double*)unchecked(checked((nint)distribution + 16 + 8)) = *(double*)unchecked(checked((nint)Min + 8));
        *(int*)unchecked(checked((nint)distribution + 16 + 16)) = *(int*)unchecked(checked((nint)Min + 16));
        *(int*)unchecked(checked((nint)distribution + 16 + 20)) = *(int*)unchecked(checked((nint)Min + 20));
        *(bool*)unchecked(checked((nint)distribution + 40 + 4)) = *(bool*)unchecked(checked((nint)Max + 4));
        *(double*)unchecked(checked((nint)distribution + 40 + 8)) = *(double*)unchecked(checked((nint)Max + 8));
        *(int*)unchecked(checked((nint)distribution + 40 + 16)) = *(int*)unchecked(checked((nint)Max + 16));
        *(int*)unchecked(checked((nint)distribution + 40 + 20)) = *(int*)unchecked(checked((nint)Max + 20));
        *(bool*)unchecked(checked((nint)distribution + 64 + 4)) = true;
        *(int*)unchecked(checked((nint)distribution + 88)) = 0;
        *(double*)unchecked(checked((nint)distribution + 96)) = 0.0;
    }

    /// <summary>
    /// Kind 8 is the only setter that fills all three blocks (Min, MostLikely, Max in order at 16,
    /// 40 and 64). The ordering of the three values is not checked.
    /// </summary>
    internal unsafe static void SetTriangular(no* distribution, CDistance* Min, CDistance* MostLikely, CDistance* Max)
    {
        *(bool*)unchecked(checked((nint)distribution + 4)) = false;
        *(int*)unchecked(checked((nint)distribution + 12)) = 8;
        *(bool*)unchecked(checked((nint)distribution + 16 + 4)) = *(bool*)unchecked(checked((nint)Min + 4));
        *(double*)unchecked(checked((nint)distribution + 16 + 8)) = *(double*)unchecked(checked((nint)Min + 8));
        *(int*)unchecked(checked((nint)distribution + 16 + 16)) = *(int*)unchecked(checked((nint)Min + 16));
        *(int*)unchecked(checked((nint)distribution + 16 + 20)) = *(int*)unchecked(checked((nint)Min + 20));
        *(bool*)unchecked(checked((nint)distribution + 40 + 4)) = *(bool*)unchecked(checked((nint)MostLikely + 4));
        *(double*)unchecked(checked((nint)distribution + 40 + 8)) = *(double*)unchecked(checked((nint)MostLikely + 8));
        *(int*)unchecked(checked((nint)distribution + 40 + 16)) = *(int*)unchecked(checked((nint)MostLikely + 16));
        *(int*)unchecked(checked((nint)distribution + 40 + 20)) = *(int*)unchecked(checked((nint)MostLikely + 20));
        *(bool*)unchecked(checked((nint)distribution + 64 + 4)) = *(bool*)unchecked(checked((nint)Max + 4));
        *(double*)unchecked(checked((nint)distribution + 64 + 8)) = *(double*)unchecked(checked((nint)Max + 8));
        *(int*)unchecked(checked((nint)distribution + 64 + 16)) = *(int*)unchecked(checked((nint)Max + 16));
        *(int*)unchecked(checked((nint)distribution + 64 + 20)) = *(int*)unchecked(checked((nint)Max + 20));
        *(int*)unchecked(checked((nint)distribution + 88)) = 0;
        *(double*)unchecked(checked((nint)distribution + 96)) = 0.0;
    }

    /// <summary>
    /// Kind 16 copies its single CDistance into the block at 16 and flags the other two.
    /// </summary>
    internal unsafe static void SetNormal(no* distribution, CDistance* Normal)
    {
        *(bool*)unchecked(checked((nint)distribution + 4)) = false;
        *(int*)unchecked(checked((nint)distribution + 12)) = 16;
        *(bool*)unchecked(checked((nint)distribution + 16 + 4)) = *(bool*)unchecked(checked((nint)Normal + 4));
        *(double*)unchecked(checked((nint)distribution + 16 + 8)) = *(double*)unchecked(checked((nint)Normal + 8));
        *(int*)unchecked(checked((nint)distribution + 16 + 16)) = *(int*)unchecked(checked((nint)Normal + 16));
        *(int*)unchecked(checked((nint)distribution + 16 + 20)) = *(int*)unchecked(checked((nint)Normal + 20));
        *(bool*)unchecked(checked((nint)distribution + 40 + 4)) = true;
        *(bool*)unchecked(checked((nint)distribution + 64 + 4)) = true;
        *(int*)unchecked(checked((nint)distribution + 88)) = 0;
        *(double*)unchecked(checked((nint)distribution + 96)) = 0.0;
    }

    /// <summary>
    /// Kind 32 puts Mode at 16 and Mean at 40, flagging only the block at 64.
    /// </summary>
    internal unsafe static void SetModeAndMean(no* distribution, CDistance* Mode, CDistance* Mean)
    {
        *(bool*)unchecked(checked((nint)distribution + 4)) = false;
        *(int*)unchecked(checked((nint)distribution + 12)) = 32;
        *(bool*)unchecked(checked((nint)distribution + 16 + 4)) = *(bool*)unchecked(checked((nint)Mode + 4));
        *(double*)unchecked(checked((nint)distribution + 16 + 8)) = *(double*)unchecked(checked((nint)Mode + 8));
        *(int*)unchecked(checked((nint)distribution + 16 + 16)) = *(int*)unchecked(checked((nint)Mode + 16));
        *(int*)unchecked(checked((nint)distribution + 16 + 20)) = *(int*)unchecked(checked((nint)Mode + 20));
        *(bool*)unchecked(checked((nint)distribution + 40 + 4)) = *(bool*)unchecked(checked((nint)Mean + 4));
        *(double*)unchecked(checked((nint)distribution + 40 + 8)) = *(double*)unchecked(checked((nint)Mean + 8));
        *(int*)unchecked(checked((nint)distribution + 40 + 16)) = *(int*)unchecked(checked((nint)Mean + 16));
        *(int*)unchecked(checked((nint)distribution + 40 + 20)) = *(int*)unchecked(checked((nint)Mean + 20));
        *(bool*)unchecked(checked((nint)distribution + 64 + 4)) = true;
        *(int*)unchecked(checked((nint)distribution + 88)) = 0;
        *(double*)unchecked(checked((nint)distribution + 96)) = 0.0;
    }

    /// <summary>
    /// Kind 128 stores Mean in the first block, the same slot SetConstant and SetNormal use. Only
    /// the kind code at offset 12 tells these apart.
    /// </summary>
    internal unsafe static void SetMean(no* distribution, CDistance* Mean)
    {
        *(bool*)unchecked(checked((nint)distribution + 4)) = false;
        *(int*)unchecked(checked((nint)distribution + 12)) = 128;
        *(bool*)unchecked(checked((nint)distribution + 16 + 4)) = *(bool*)unchecked(checked((nint)Mean + 4));
        *(double*)unchecked(checked((nint)distribution + 16 + 8)) = *(double*)unchecked(checked((nint)Mean + 8));
        *(int*)unchecked(checked((nint)distribution + 16 + 16)) = *(int*)unchecked(checked((nint)Mean + 16));
        *(int*)unchecked(checked((nint)distribution + 16 + 20)) = *(int*)unchecked(checked((nint)Mean + 20));
        *(bool*)unchecked(checked((nint)distribution + 40 + 4)) = true;
        *(bool*)unchecked(checked((nint)distribution + 64 + 4)) = true;
        *(int*)unchecked(checked((nint)distribution + 88)) = 0;
        *(double*)unchecked(checked((nint)distribution + 96)) = 0.0;
    }

    /// <summary>
    /// Kind 64 carries no distance blocks. All three are flagged, and the value sits in the int at
    /// offset 88.
    /// </summary>
    internal unsafe static void SetTable(no* distribution, uint tagTable)
    {
        *(bool*)unchecked(checked((nint)distribution + 4)) = false;
        *(int*)unchecked(checked((nint)distribution + 12)) = 64;
        *(bool*)unchecked(checked((nint)distribution + 16 + 4)) = true;
        *(bool*)unchecked(checked((nint)distribution + 40 + 4)) = true;
        *(bool*)unchecked(checked((nint)distribution + 64 + 4)) = true;
        *(int*)unchecked(checked((nint)distribution + 88)) = (int)tagTable;
        *(double*)unchecked(checked((nint)distribution + 96)) = 0.0;
    }

    /// <summary>
    /// Kind 256 keeps its value in the double at 96, which GetProbability returns. dProbability is
    /// stored without a range check, so values outside 0 to 1 are kept as given.
    /// </summary>
    internal unsafe static void SetProbability(no* distribution, double dProbability)
    {
        *(bool*)unchecked(checked((nint)distribution + 4)) = false;
        *(int*)unchecked(checked((nint)distribution + 12)) = 256;
        *(bool*)unchecked(checked((nint)distribution + 16 + 4)) = true;
        *(bool*)unchecked(checked((nint)distribution + 40 + 4)) = true;
        *(bool*)unchecked(checked((nint)distribution + 64 + 4)) = true;
        *(int*)unchecked(checked((nint)distribution + 88)) = 0;
        *(double*)unchecked(checked((nint)distribution + 96)) = dProbability;
    }

    internal unsafe static double GetProbability(no* distribution)
    {
        // Returns the double at 96 whatever the kind. Every setter except SetProbability writes
        // 0.0 there.
        return *(double*)unchecked(checked((nint)distribution + 96));
    }

    /// <summary>
    /// On a null result it passes an error code to elq before the store. The address is kept as a
    /// 32-bit int, matching the int-wide reads in AllocateTempBuffer, FreeTempBuffer and
    /// FreeHeapBuffer.
    /// </summary>
    internal unsafe static void AllocateHeap(ATL.lz* buffer, uint nBytes)
    {
        void* memory = malloc(nBytes);
        if (memory == null)
        {
            elq(-2147024882);
        }

        *(int*)buffer = (int)memory;
    }

    /// <summary>
    /// True when _Ptr points into the current text, from its first byte up to but not including
    /// byte length. For example, with text at 0x1000 and length 5, 0x1004 gives true while 0x1005
    /// (the terminator) and 0x0FFF give false. A null _Ptr gives false.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool IsInsideString(std.gw* str, sbyte* _Ptr)
    {
        if (_Ptr != null)
        {
            uint capacity = (uint)(*(int*)unchecked((nint)str + 20));
            sbyte* text;
            // Same capacity test as TidyString: 16 or more means the text is reached through the
            // pointer in the first word, otherwise it starts at the object itself.
            if (16u <= capacity)
            {
                text = (sbyte*)*(int*)str;
            }
            else
            {
                text = (sbyte*)str;
            }

            // Rejects pointers below the start before subtracting, so the unsigned difference
            // below is a true distance into the text.
            if ((nuint)_Ptr >= (nuint)text)
            {
                sbyte* start;
                if (16u <= capacity)
                {
                    start = (sbyte*)*(int*)str;
                }
                else
                {
                    start = (sbyte*)str;
                }

                if ((nuint)unchecked((nint)_Ptr - (nint)start) < (nuint)(*(int*)unchecked((nint)str + 16)))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns allocator unchanged. The overload taking _Right ignores that argument as well.
    /// </summary>
    internal unsafe static std.ny* ConstructValueAllocator(std.ny* allocator)
    {
        return allocator;
    }

    internal unsafe static std.ny* ConstructValueAllocator(std.ny* allocator, std.nw* _Right)
    {
        return allocator;
    }

    /// <summary>
    /// Frees _Ptr with delete. _Count is not used.
    /// </summary>
    internal unsafe static void Deallocate(std.ny* allocator, sbyte* _Ptr, uint _Count)
    {
        delete(_Ptr);
    }

    /// <summary>
    /// Returns allocator unchanged without reading _Al.
    /// </summary>
    internal unsafe static std.nw* CopyAllocator(std.nw* allocator, std.nw* _Al)
    {
        return allocator;
    }

    /// <summary>
    /// Zeros the words at offsets 16 and 20 and leaves the rest untouched.
    /// </summary>
    internal unsafe static std.ob* ConstructStringStorage(std.ob* storage)
    {
        *(int*)unchecked(checked((nint)storage + 16)) = 0;
        *(int*)unchecked(checked((nint)storage + 20)) = 0;
        return storage;
    }

    /// <summary>
    /// Returns a fixed 4294967294, one below uint.MaxValue, whatever str holds.
    /// </summary>
    internal unsafe static uint GetStringMaxSize(std.gw* str)
    {
        return 4294967294u;
    }

    /// <summary>
    /// Returns other, not allocator.
    /// </summary>
    internal unsafe static std.nw* SelectAllocator(std.nw* allocator, std.nw* other)
    {
        return other;
    }

    /// <summary>
    /// Returns allocator unchanged without reading source.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static std.nw* ConstructAllocatorFrom(std.nw* allocator, std.nw* source)
    {
        return allocator;
    }

    /// <summary>
    /// Frees _Ptr with delete. count is not used.
    /// </summary>
    internal unsafe static void Deallocate(std.nw* allocator, sbyte* _Ptr, uint count)
    {
        delete(_Ptr);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static std.op* CopyProxy(std.op* proxy, std.op* source)
    {
        return proxy;
    }

    internal unsafe static sbyte* Allocate(std.ny* allocator, uint _Count)
    {
        void* result = null;
        if (_Count != 0)
        {
            if (uint.MaxValue >= _Count)
            {
                result = @new(_Count);
            }

            if (result == null)
            {
                iyh();
                return null;
            }
        }

        return (sbyte*)result;
    }

    /// <summary>
    /// Returns uint.MaxValue for any allocator. Both std.nw overloads below do the same.
    /// </summary>
    internal unsafe static uint GetMaxSize(std.ny* allocator)
    {
        return uint.MaxValue;
    }

    internal unsafe static sbyte* Allocate(std.nw* allocator, uint _Count)
    {
        void* result = null;
        if (_Count != 0)
        {
            if (uint.MaxValue >= _Count)
            {
                result = @new(_Count);
            }

            if (result == null)
            {
                iyh();
                return null;
            }
        }

        return (sbyte*)result;
    }

    internal unsafe static uint GetMaxSizeOf(std.nw* _Al)
    {
        return uint.MaxValue;
    }

    internal unsafe static uint GetMaxSize(std.nw* allocator)
    {
        return uint.MaxValue;
    }

    /// <summary>
    /// Tests for overflow before adding, so the sum never wraps. For example, tLeft 4294967290 with
    /// tRight 6 gives 5 &lt; 6, so the error code is returned and *ptResult is left unchanged. With
    /// tRight 5 it stores 4294967295 and returns 0.
    /// </summary>
    internal unsafe static int TryAdd(uint* ptResult, uint tLeft, uint tRight)
    {
        if (uint.MaxValue - tLeft < tRight)
        {
            return -2147024362;
        }

        *(int*)ptResult = unchecked((int)(tLeft + tRight));
        return 0;
    }

    /// <summary>
    /// Returns category unchanged and never reads pszCategoryName. Every ConstructTraceCategory
    /// overload below has the same body.
    /// </summary>
    internal unsafe static ATL.ox* ConstructTraceCategory(ATL.ox* category, char* pszCategoryName)
    {
        return category;
    }

    internal unsafe static ATL.oz* ConstructTraceCategory(ATL.oz* category, char* pszCategoryName)
    {
        return category;
    }

    internal unsafe static ATL.pb* ConstructTraceCategory(ATL.pb* category, char* pszCategoryName)
    {
        return category;
    }

    internal unsafe static ATL.pd* ConstructTraceCategory(ATL.pd* category, char* pszCategoryName)
    {
        return category;
    }

    internal unsafe static ATL.pf* ConstructTraceCategory(ATL.pf* category, char* pszCategoryName)
    {
        return category;
    }

    internal unsafe static ATL.ph* ConstructTraceCategory(ATL.ph* category, char* pszCategoryName)
    {
        return category;
    }

    internal unsafe static ATL.pj* ConstructTraceCategory(ATL.pj* category, char* pszCategoryName)
    {
        return category;
    }

    internal unsafe static ATL.pl* ConstructTraceCategory(ATL.pl* category, char* pszCategoryName)
    {
        return category;
    }

    internal unsafe static ATL.pn* ConstructTraceCategory(ATL.pn* category, char* pszCategoryName)
    {
        return category;
    }

    internal unsafe static ATL.pp* ConstructTraceCategory(ATL.pp* category, char* pszCategoryName)
    {
        return category;
    }

    internal unsafe static ATL.pr* ConstructTraceCategory(ATL.pr* category, char* pszCategoryName)
    {
        return category;
    }

    internal unsafe static ATL.pt* ConstructTraceCategory(ATL.pt* category, char* pszCategoryName)
    {
        return category;
    }

    internal unsafe static ATL.pw* ConstructTraceCategory(ATL.pw* category, char* pszCategoryName)
    {
        return category;
    }

    internal unsafe static ATL.py* ConstructTraceCategory(ATL.py* category, char* pszCategoryName)
    {
        return category;
    }

    internal unsafe static ATL.qa* ConstructTraceCategory(ATL.qa* category, char* pszCategoryName)
    {
        return category;
    }

    internal unsafe static ATL.qc* ConstructTraceCategory(ATL.qc* category, char* pszCategoryName)
    {
        return category;
    }

    internal unsafe static ATL.qe* ConstructTraceCategory(ATL.qe* category, char* pszCategoryName)
    {
        return category;
    }

    internal unsafe static ATL.qg* ConstructTraceCategory(ATL.qg* category, char* pszCategoryName)
    {
        return category;
    }

    internal unsafe static ATL.qi* ConstructTraceCategory(ATL.qi* category, char* pszCategoryName)
    {
        return category;
    }

    internal unsafe static ATL.qk* ConstructTraceCategory(ATL.qk* category, char* pszCategoryName)
    {
        return category;
    }

    internal unsafe static ATL.qm* ConstructTraceCategory(ATL.qm* category, char* pszCategoryName)
    {
        return category;
    }

    internal unsafe static ATL.qo* ConstructTraceCategory(ATL.qo* category, char* pszCategoryName)
    {
        return category;
    }

    internal unsafe static ATL.qq* ConstructTraceCategory(ATL.qq* category, char* pszCategoryName)
    {
        return category;
    }

    /// <summary>
    /// Same check and result as the uint TryAdd.
    /// </summary>
    internal unsafe static int TryAddSize(uint* ptResult, uint tLeft, uint tRight)
    {
        if (uint.MaxValue - tLeft < tRight)
        {
            return -2147024362;
        }

        *(int*)ptResult = unchecked((int)(tLeft + tRight));
        return 0;
    }

    /// <summary>
    /// Tests only against int.MaxValue. For example, tLeft 2147483640 with tRight 8 gives 7 &lt; 8
    /// and returns the error code, while tRight 7 stores 2147483647.
    /// </summary>
    internal unsafe static int TryAdd(int* ptResult, int tLeft, int tRight)
    {
        if (int.MaxValue - tLeft < tRight)
        {
            return -2147024362;
        }

        *ptResult = tLeft + tRight;
        return 0;
    }

    /// <summary>
    /// Passes str straight to fjc.
    /// </summary>
    internal unsafe static void ReleaseString(ATL.ik* str)
    {
        fjc(str);
    }

    internal static int AlignUp(int n, uint nAlign)
    {
        // Rounds n up to a multiple of nAlign. The mask only works when nAlign is a power of two.
        // For example, n 13 with nAlign 8 gives (8+13-1) & ~7 = 20 & ~7 = 16, and n 16 gives 23 &
        // ~7 = 16.
        return unchecked((int)nAlign + n - 1) & ~((int)nAlign - 1);
    }

    /// <summary>
    /// A null pNewList throws through AfxThrowInvalidArgException before anything is read.
    /// </summary>
    internal unsafe static void AddTailList(ra* list, ra* pNewList)
    {
        if (pNewList == null)
        {
            AfxThrowInvalidArgException();
        }

        // Starts at the node address held at offset 4 of pNewList. Each node's first word is its
        // successor, and the chain ends at null.
        ra.CNode* node = (ra.CNode*)*(int*)unchecked((nint)pNewList + 4);
        if (node != null)
        {
            do
            {
                // The successor is read before fnb runs, so the walk does not depend on what fnb
                // does with list. The address 8 bytes into each node is passed on, in chain order,
                // and pNewList itself is left unchanged.
                ra.CNode* current = node;
                node = (ra.CNode*)*(int*)node;
                fnb(list, (uint*)unchecked((nint)current + 8));
            }
            while (node != null);
        }
    }

    /// <summary>
    /// Resets the head, tail, count and free list to zero, then frees the block chain at offset 20
    /// in a single PlexFreeDataChain call.
    /// </summary>
    internal unsafe static void RemoveAllNodes(ra* list)
    {
        ra.CNode* node = (ra.CNode*)*(int*)unchecked((nint)list + 4);
        if (node != null)
        {
            do
            {
                node = (ra.CNode*)*(int*)node;
            }
            while (node != null);
        }

        *(int*)unchecked(checked((nint)list + 12)) = 0;
        *(int*)unchecked(checked((nint)list + 16)) = 0;
        *(int*)unchecked(checked((nint)list + 8)) = 0;
        *(int*)unchecked(checked((nint)list + 4)) = 0;
        // The block pointer at offset 20 is read before it is zeroed, so a later call finds 0
        // there.
        PlexFreeDataChain(*(void**)(nint)unchecked(checked((nint)list + 20)));
        *(int*)unchecked(checked((nint)list + 20)) = 0;
    }

    /// <summary>
    /// Does nothing when both pointers are the same object. Otherwise it gives src's count (offset
    /// 8) and -1 to fqq on the target, then passes the target's data pointer (offset 4), the
    /// source's data pointer and the count to fqs.
    /// </summary>
    internal unsafe static void CopyArray(ri* array, ri* src)
    {
        if (array != src)
        {
            fqq(array, *(int*)unchecked((nint)src + 8), -1);
            fqs(*(int*)unchecked((nint)array + 4), *(int*)unchecked((nint)src + 4), *(int*)unchecked((nint)src + 8));
        }
    }

    internal unsafe static void SerializeArray(ri* array, CArchive* archive)
    {
        // Bit 0 of the word at offset 24 of the archive selects the direction. When clear, the
        // count at offset 8 goes out through ite. When set, itd returns a count that fqq applies
        // to the array.
        if ((*(int*)unchecked((nint)archive + 24) & 1) == 0)
        {
            ite(archive, (uint)(*(int*)unchecked((nint)array + 8)));
        }
        else
        {
            uint count = itd(archive);
            fqq(array, (int)count, -1);
        }

        // Runs after the count step in both directions, so on the read path the data pointer and
        // count at offsets 4 and 8 are read only after fqq has acted on the array.
        fqt(archive, *(int*)unchecked((nint)array + 4), *(int*)unchecked((nint)array + 8));
    }

    /// <summary>
    /// Same count-then-elements order as the other SerializeArray overloads, using fqu to apply the
    /// read count and fqv for the elements.
    /// </summary>
    internal unsafe static void SerializeArray(sv* array, CArchive* archive)
    {
        if ((*(int*)unchecked((nint)archive + 24) & 1) == 0)
        {
            ite(archive, (uint)(*(int*)unchecked((nint)array + 8)));
        }
        else
        {
            uint count = itd(archive);
            fqu(array, (int)count, -1);
        }

        fqv(archive, *(int*)unchecked((nint)array + 4), *(int*)unchecked((nint)array + 8));
    }

    /// <summary>
    /// fqw returns the address of the slot for key, and newValue is written through it.
    /// </summary>
    internal unsafe static void SetAt(tc* map, uint key, uint newValue)
    {
        *(int*)fqw(map, key) = (int)newValue;
    }

    /// <summary>
    /// Returns 0 at once when the bucket table pointer at offset 4 is null.
    /// </summary>
    internal unsafe static int RemoveKey(tc* map, uint key)
    {
        if (*(int*)unchecked((nint)map + 4) == 0)
        {
            return 0;
        }

        uint hash = fmy(key);
        // Picks the bucket from the hash modulo the table size at offset 8, with 4 bytes per
        // bucket. For example, hash 37 with 17 buckets selects bucket 3, 12 bytes into the table.
        tc.CAssoc** link = (tc.CAssoc**)(unchecked((int)(hash % (uint)(*(int*)unchecked((nint)map + 8)) * 4u)) + *(int*)unchecked((nint)map + 4));
        tc.CAssoc* assoc = (tc.CAssoc*)*(int*)link;
        if (assoc == null)
        {
            return 0;
        }

        // An entry matches only if both its stored hash at offset 12 and its key at offset 0 equal
        // the ones sought. link always holds the address of the pointer that refers to assoc,
        // starting with the bucket slot and then each entry's next field at offset 8.
        while (*(int*)unchecked((nint)assoc + 12) != unchecked((int)hash) || *(int*)assoc != unchecked((int)key))
        {
            tc.CAssoc* next = (tc.CAssoc*)unchecked((nint)assoc + 8);
            link = (tc.CAssoc**)next;
            assoc = (tc.CAssoc*)*(int*)next;
            if (assoc == null)
            {
                return 0;
            }
        }

        *(int*)link = *(int*)unchecked((nint)assoc + 8);
        fqx(map, assoc);
        return 1;
    }

    internal unsafe static int GetArraySize(ua* array)
    {
        return *(int*)unchecked((nint)array + 8);
    }

    /// <summary>
    /// Accepts only 0 ≤ nIndex &lt; count (offset 8), with 64-byte elements from the data pointer
    /// at offset 4. For example, index 3 is 192 bytes in. Any other index throws through
    /// AfxThrowInvalidArgException.
    /// </summary>
    internal unsafe static CFlowStreamState* GetAt(ua* array, int nIndex)
    {
        if (nIndex >= 0 && nIndex < *(int*)unchecked((nint)array + 8))
        {
            return (CFlowStreamState*)(unchecked(nIndex * 64) + *(int*)unchecked((nint)array + 4));
        }

        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Count first, then elements, as in the other overloads. The read count is applied through fra
    /// and the elements go through iuh.
    /// </summary>
    internal unsafe static void SerializeArray(ua* array, CArchive* archive)
    {
        if ((*(int*)unchecked((nint)archive + 24) & 1) == 0)
        {
            ite(archive, (uint)(*(int*)unchecked((nint)array + 8)));
        }
        else
        {
            uint count = itd(archive);
            fra(array, (int)count, -1);
        }

        iuh(archive, *(int*)unchecked((nint)array + 4), *(int*)unchecked((nint)array + 8));
    }

    internal unsafe static int GetArraySize(ui* array)
    {
        return *(int*)unchecked((nint)array + 8);
    }

    /// <summary>
    /// Passes count 0 and -1 to frc, the same call the read path of the ui SerializeArray makes
    /// with the count it reads.
    /// </summary>
    internal unsafe static void RemoveAllElements(ui* array)
    {
        frc(array, 0, -1);
    }

    /// <summary>
    /// Elements are 4-byte pointer slots. For example, index 5 is 20 bytes past the data pointer.
    /// An out-of-range index throws.
    /// </summary>
    internal unsafe static CAnimationScratchpad** GetAt(ui* array, int nIndex)
    {
        if (nIndex >= 0 && nIndex < *(int*)unchecked((nint)array + 8))
        {
            return (CAnimationScratchpad**)(unchecked(nIndex * 4) + *(int*)unchecked((nint)array + 4));
        }

        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Count first, then elements. frc applies the read count and frd handles the elements.
    /// </summary>
    internal unsafe static void SerializeArray(ui* array, CArchive* archive)
    {
        if ((*(int*)unchecked((nint)archive + 24) & 1) == 0)
        {
            ite(archive, (uint)(*(int*)unchecked((nint)array + 8)));
        }
        else
        {
            uint count = itd(archive);
            frc(array, (int)count, -1);
        }

        frd(archive, *(int*)unchecked((nint)array + 4), *(int*)unchecked((nint)array + 8));
    }

    /// <summary>
    /// Writes the length from isa, then the text from iry as length × 2 bytes, since each character
    /// takes two bytes. For example, length 5 writes 10 bytes. The 1 passed to AfxWriteStringLength
    /// accompanies these wide characters.
    /// </summary>
    internal unsafe static CArchive* WriteString(CArchive* archive, ATL.cf* str)
    {
        AfxWriteStringLength(archive, (uint)isa((ATL.ij*)str), 1);
        ita(archive, iry((ATL.ij*)(void*)str), (uint)isa((ATL.ij*)str) * 2u);
        return archive;
    }

    internal unsafe static int GetArraySize(uu* array)
    {
        return *(int*)unchecked((nint)array + 8);
    }

    internal unsafe static CTagArray** GetAt(uu* array, int nIndex)
    {
        if (nIndex >= 0 && nIndex < *(int*)unchecked((nint)array + 8))
        {
            return (CTagArray**)(unchecked(nIndex * 4) + *(int*)unchecked((nint)array + 4));
        }

        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Same bounds check and 4-byte stride as GetAt for this array type, returning the same slot
    /// address.
    /// </summary>
    internal unsafe static CTagArray** ElementAt(uu* array, int nIndex)
    {
        if (nIndex >= 0 && nIndex < *(int*)unchecked((nint)array + 8))
        {
            return (CTagArray**)(unchecked(nIndex * 4) + *(int*)unchecked((nint)array + 4));
        }

        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Count first, then elements. fre applies the read count and fri handles the elements.
    /// </summary>
    internal unsafe static void SerializeArray(uu* array, CArchive* archive)
    {
        if ((*(int*)unchecked((nint)archive + 24) & 1) == 0)
        {
            ite(archive, (uint)(*(int*)unchecked((nint)array + 8)));
        }
        else
        {
            uint count = itd(archive);
            fre(array, (int)count, -1);
        }

        fri(archive, *(int*)unchecked((nint)array + 4), *(int*)unchecked((nint)array + 8));
    }

    /// <summary>
    /// Skips self-copy. Otherwise it resizes through frj with src's count and -1, then passes both
    /// data pointers and the count to frk.
    /// </summary>
    internal unsafe static void CopyArray(ux* array, ux* src)
    {
        if (array != src)
        {
            frj(array, *(int*)unchecked((nint)src + 8), -1);
            frk(*(int*)unchecked((nint)array + 4), *(int*)unchecked((nint)src + 4), *(int*)unchecked((nint)src + 8));
        }
    }

    /// <summary>
    /// Count first, then elements. frj applies the read count and frl handles the elements.
    /// </summary>
    internal unsafe static void SerializeArray(ux* array, CArchive* archive)
    {
        if ((*(int*)unchecked((nint)archive + 24) & 1) == 0)
        {
            ite(archive, (uint)(*(int*)unchecked((nint)array + 8)));
        }
        else
        {
            uint count = itd(archive);
            frj(array, (int)count, -1);
        }

        frl(archive, *(int*)unchecked((nint)array + 4), *(int*)unchecked((nint)array + 8));
    }

    internal unsafe static int GetArraySize(vg* array)
    {
        return *(int*)unchecked((nint)array + 8);
    }

    internal unsafe static CSubNetwork** GetAt(vg* array, int nIndex)
    {
        if (nIndex >= 0 && nIndex < *(int*)unchecked((nint)array + 8))
        {
            return (CSubNetwork**)(unchecked(nIndex * 4) + *(int*)unchecked((nint)array + 4));
        }

        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Count first, then elements. frm applies the read count, and the data pointer is cast to
    /// CSubNetwork** for SerializeElements.
    /// </summary>
    internal unsafe static void SerializeArray(vg* array, CArchive* archive)
    {
        if ((*(int*)unchecked((nint)archive + 24) & 1) == 0)
        {
            ite(archive, (uint)(*(int*)unchecked((nint)array + 8)));
        }
        else
        {
            uint count = itd(archive);
            frm(array, (int)count, -1);
        }

        SerializeElements(archive, (CSubNetwork**)*(int*)unchecked((nint)array + 4), *(int*)unchecked((nint)array + 8));
    }

    internal unsafe static int GetArraySize(hv* array)
    {
        return *(int*)unchecked((nint)array + 8);
    }

    /// <summary>
    /// Elements are 8 bytes wide. For example, index 4 is 32 bytes past the data pointer. An
    /// out-of-range index throws.
    /// </summary>
    internal unsafe static tagStringValuePair* GetAt(hv* array, int nIndex)
    {
        if (nIndex >= 0 && nIndex < *(int*)unchecked((nint)array + 8))
        {
            return (tagStringValuePair*)(unchecked(nIndex * 8) + *(int*)unchecked((nint)array + 4));
        }

        AfxThrowInvalidArgException();
        return null;
    }

    internal unsafe static int GetArraySize(hw* array)
    {
        return *(int*)unchecked((nint)array + 8);
    }

    /// <summary>
    /// Elements are 52 bytes wide. For example, index 2 is 104 bytes past the data pointer. An
    /// out-of-range index throws.
    /// </summary>
    internal unsafe static TRANSPORTSTATEENTRYtag* GetAt(hw* array, int nIndex)
    {
        if (nIndex >= 0 && nIndex < *(int*)unchecked((nint)array + 8))
        {
            return (TRANSPORTSTATEENTRYtag*)(unchecked(nIndex * 52) + *(int*)unchecked((nint)array + 4));
        }

        AfxThrowInvalidArgException();
        return null;
    }

    internal unsafe static void RemoveAllElements(hx* array)
    {
        // Passes count 0 and -1 to ProductFlowArray_SetSize.
        ProductFlowArray_SetSize(array, 0, -1);
    }

    internal static uint MultiplyChecked(uint tLeft, uint tRight)
    {
        // The product is formed in 64 bits, so it cannot wrap before the range test. For example,
        // 64 × 2 = 128 fits, while 2147483648 × 2 = 4294967296 exceeds uint.MaxValue and goes to
        // elq with an error code, leaving result 0.
        ulong product = (ulong)tLeft * (ulong)tRight;
        uint result = default;
        if (product <= uint.MaxValue)
        {
            result = checked((uint)product);
        }
        else
        {
            elq(-2147024362);
        }

        return result;
    }

    internal unsafe static int GetArraySize(np* array)
    {
        return *(int*)unchecked((nint)array + 8);
    }

    /// <summary>
    /// Elements are 8 bytes wide, and an out-of-range index throws.
    /// </summary>
    internal unsafe static CDFTablDictEntry* GetAt(np* array, int nIndex)
    {
        if (nIndex >= 0 && nIndex < *(int*)unchecked((nint)array + 8))
        {
            return (CDFTablDictEntry*)(unchecked(nIndex * 8) + *(int*)unchecked((nint)array + 4));
        }

        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// A null _Ptr writes nothing and still counts as constructed. Otherwise it copies the pointer
    /// stored at value into the slot.
    /// </summary>
    internal unsafe static void ConstructElement(std.ny* allocator, sbyte** _Ptr, sbyte** value)
    {
        bool constructed = false;
        sbyte** element = _Ptr;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }

            *(void**)(nint)_Ptr = *(void**)(nint)value;
            constructed = true;
        }
        finally
        {
            // constructed is false only when an exception left the try block before either
            // assignment, and only then is delete called.
            if (!constructed)
            {
                delete(element, (sbyte*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Does nothing, since the elements are plain pointers.
    /// </summary>
    internal unsafe static void DestroyElement(std.ny* allocator, sbyte** _Ptr)
    {
    }

    internal unsafe static sbyte* ForwardValue(sbyte* _Val)
    {
        return _Val;
    }

    internal unsafe static sbyte* AllocateBytes(uint _Count, sbyte* hint)
    {
        void* result = null;
        if (_Count != 0)
        {
            if (uint.MaxValue >= _Count)
            {
                result = @new(_Count);
            }

            if (result == null)
            {
                iyh();
                return null;
            }
        }

        return (sbyte*)result;
    }

    internal unsafe static void DestroyRestoredTabInfo(CMFCRestoredTabInfo* info)
    {
        // Passes info, viewed as ATL.cf*, to isd.
        isd((ATL.cf*)info);
    }

    internal unsafe static void* DeleteAnchorItem(CWndAnchorItem* item, uint flags)
    {
        // The member at offset 8 goes to iuc first, while the object's memory is still live. The
        // item itself is freed only when bit 0 of flags is set, and the same pointer is returned
        // in both cases.
        iuc((CWndAnchor*)unchecked((nint)item + 8));
        if ((flags & 1) != 0)
        {
            delete(item);
        }

        return item;
    }

    internal unsafe static void DestroyAnchorItem(CWndAnchorItem* item)
    {
        // Same teardown of the member at offset 8 as DeleteAnchorItem, but the item's memory is
        // never freed.
        iuc((CWndAnchor*)unchecked((nint)item + 8));
    }

    internal unsafe static ATL.lz* ConstructTempBuffer(ATL.lz* buffer, uint nElements)
    {
        *(void**)(nint)buffer = null;
        // The first word is cleared, then set by AllocateTempBuffer to either the inline address
        // or a heap block. The returned pointer is dropped because GetBuffer reads that same word.
        AllocateTempBuffer(buffer, nElements);
        return buffer;
    }

    internal unsafe static char* GetBuffer(ATL.lz* buffer)
    {
        return (char*)*(void**)(nint)buffer;
    }

    internal unsafe static ATL.wi* ConstructTempBuffer(ATL.wi* buffer, uint nElements)
    {
        *(void**)(nint)buffer = null;
        // Clears the first word before fqj, the same order ConstructTempBuffer uses for ATL.lz.
        fqj(buffer, nElements);
        return buffer;
    }

    internal unsafe static void FreeTempBuffer(ATL.wi* buffer)
    {
        // Same inline-address test as the ATL.lz FreeTempBuffer: only a first word other than
        // buffer+4 is passed to fqk.
        if (*(int*)buffer != unchecked(checked((nint)buffer + 4)))
        {
            fqk(buffer);
        }
    }

    internal unsafe static sbyte* GetBuffer(ATL.wi* buffer)
    {
        // Returns the first word as a byte pointer, whether it holds the inline address or one set
        // by fqj.
        return (sbyte*)*(void**)(nint)buffer;
    }
}
