internal partial class Module1 {
    /// <summary>
    /// Standard Win32 message codes for list boxes (get selection, count, item data), buttons (get
    /// check state) and tab controls (get selection). The summary panel handlers below pass them to
    /// SendMessageW.
    /// </summary>
    private const uint LB_GETCURSEL = 0x0188;
    private const uint LB_GETCOUNT = 0x018B;
    private const uint LB_GETITEMDATA = 0x0199;
    private const uint BM_GETCHECK = 0x00F0;
    private const uint TCM_GETCURSEL = 0x130B;

    /// <summary>
    /// An error_code here is 8 bytes: the int value at offset 0 and a 32-bit category pointer at
    /// offset 4. This reads the category half of that pair.
    /// </summary>
    internal static unsafe std.error_category* ErrorCodeCategory(std.error_code* self) {
        return (std.error_category*)*(int*)((nint)self + 4);
    }
    /// <summary>
    /// Fills an error_condition with the same two-field layout as error_code and returns the same
    /// pointer, so a call can be chained.
    /// </summary>
    internal static unsafe std.error_condition* ErrorConditionConstruct(std.error_condition* self, int _Val, std.error_category* _Cat) {
        *(int*)self = _Val;
        *(int*)((nint)self + 4) = (int)_Cat;
        return self;
    }
    internal static unsafe int ErrorConditionValue(std.error_condition* self) {
        return *(int*)self;
    }
    internal static unsafe std.error_category* ErrorConditionCategory(std.error_condition* self) {
        return (std.error_category*)*(int*)((nint)self + 4);
    }
    /// <summary>
    /// Two conditions are equal only when both the category pointer and the int value match. Equal
    /// values in different categories compare unequal.
    /// </summary>
    internal static unsafe bool ErrorConditionEquals(std.error_condition* self, std.error_condition* _Right) {
        if (*(int*)((nint)self + 4) == *(int*)((nint)_Right + 4) && *(int*)self == *(int*)_Right)
        {
          return true;
        }
        return false;
    }
    /// <summary>
    /// Builds the default condition for a category by pairing the given value with this category
    /// itself. No mapping to another category takes place.
    /// </summary>
    internal static unsafe std.error_condition* ErrorCategoryDefaultCondition(std.error_category* self, std.error_condition* condition, int _Errval) {
        *(int*)condition = _Errval;
        *(int*)((nint)condition + 4) = (int)self;
        return condition;
    }
    /// <summary>
    /// True only when the code belongs to this exact category (pointer identity) and its value
    /// equals _Errval. Any code from another category gives false, even with the same number.
    /// </summary>
    internal static unsafe bool ErrorCategoryEquivalent(std.error_category* self, std.error_code* _Code, int _Errval) {
        if ((int)self == *(int*)((nint)_Code + 4) && *(int*)_Code == _Errval)
        {
          return true;
        }
        return false;
    }
    /// <summary>
    /// All three exception teardowns delegate to iyg on the embedded exception base. The casts keep
    /// the layout assumption that the exception part starts at offset 0.
    /// </summary>
    internal static unsafe void SystemErrorBaseDestroy(std._System_error* self) {
        iyg((std.exception*)self);
    }
    internal static unsafe void SystemErrorDestroy(std.system_error* self) {
        iyg((std.exception*)self);
    }
    internal static unsafe void IosFailureDestroy(std.ios_base.failure* self) {
        iyg((std.exception*)self);
    }
    /// <summary>
    /// The owning document pointer at offset 136 sits just before the tag read by
    /// TaggedObjectGetTag at offset 140.
    /// </summary>
    internal static unsafe CCoreDoc* CTaggedObject_GetDocument(CTaggedObject* self) {
        return (CCoreDoc*)*(int*)((nint)self + 136);
    }
    internal static unsafe uint TaggedObjectGetTag(CTaggedObject* self) {
        return *(uint*)((nint)self + 140);
    }
    /// <summary>
    /// Copies two adjacent doubles, the rate at 0 and the probability at 8, as a plain member-wise
    /// assignment.
    /// </summary>
    internal static unsafe CRateProbPair* RateProbPairAssign(CRateProbPair* self, CRateProbPair* pair) {
        *(double*)self = *(double*)pair;
        *(double*)((nint)self + 8) = *(double*)((nint)pair + 8);
        return self;
    }
    internal static unsafe CHierObject* HierObjectGetParent(CHierObject* self) {
        // The parent link at offset 196 is a raw pointer. The root object from
        // CoreDocGetRootObject can be reached by following these links upward.
        return (CHierObject*)*(int*)((nint)self + 196);
    }
    /// <summary>
    /// Five consecutive ints at offsets 4, 8, 12, 16 and 20; offset 0 is never read by these
    /// getters.
    /// </summary>
    internal static unsafe int TransientTimeGetValue1(CTransientTime* self) {
        return *(int*)((nint)self + 4);
    }
    internal static unsafe int TransientTimeGetValue2(CTransientTime* self) {
        return *(int*)((nint)self + 8);
    }
    internal static unsafe int TransientTimeGetValue3(CTransientTime* self) {
        return *(int*)((nint)self + 12);
    }
    internal static unsafe int TransientTimeGetValue4(CTransientTime* self) {
        return *(int*)((nint)self + 16);
    }
    internal static unsafe int TransientTimeGetValue5(CTransientTime* self) {
        return *(int*)((nint)self + 20);
    }
    /// <summary>
    /// Copies the string array part first through iuw, then the extra int at offset 48 that follows
    /// it.
    /// </summary>
    internal static unsafe CAtomTable* AtomTableAssign(CAtomTable* self, CAtomTable* rhs) {
        iuw((CStringArray*)self, (CStringArray*)rhs);
        *(int*)((nint)self + 48) = *(int*)((nint)rhs + 48);
        return self;
    }
    internal static unsafe CHierObject* CoreDocGetRootObject(CCoreDoc* self) {
        return (CHierObject*)*(int*)((nint)self + 540);
    }
    internal static unsafe int SubNetworkNormallyClosedDataGetValue(CSubNetworkNormallyClosedData* self) {
        return *(int*)((nint)self + 4);
    }
    /// <summary>
    /// Copies three ints, so a node is a 12-byte value with no owned memory.
    /// </summary>
    internal static unsafe CSubNetwork.ConPathNode* ConPathNodeAssign(CSubNetwork.ConPathNode* self, CSubNetwork.ConPathNode* src) {
        *(int*)self = *(int*)src;
        *(int*)((nint)self + 4) = *(int*)((nint)src + 4);
        *(int*)((nint)self + 8) = *(int*)((nint)src + 8);
        return self;
    }
    internal static unsafe int SubNetworkGetValue(CSubNetwork* self) {
        return *(int*)((nint)self + 644);
    }
    internal static unsafe double BufferGetValue(CBuffer* self) {
        return *(double*)((nint)self + 200);
    }
    internal static unsafe CBufferLogicArray* BufferGetLogicArray(CBuffer* self) {
        // Returns the address of an array embedded at offset 304, not a pointer loaded from there.
        // The result lives and dies with the buffer.
        return (CBufferLogicArray*)((nint)self + 304);
    }
    internal static unsafe CFlowComponent* FlowStreamStateGetComponent(CFlowStreamState* self) {
        return (CFlowComponent*)*(int*)((nint)self + 4);
    }
    internal static unsafe bool FlowStreamStateGetFlag(CFlowStreamState* self) {
        return *(byte*)((nint)self + 8) != 0;
    }
    internal static unsafe void FlowStreamStateDestroy(CFlowStreamState* self) {
    }
    internal static unsafe int FlowStreamArrayGetCount(CFlowStreamArray* self) {
        return *(int*)((nint)self + 16);
    }
    /// <summary>
    /// Checks the index against the count at offset 16, the same field FlowStreamArrayGetCount
    /// reads. It then steps 0x40 (64) bytes per element from the data pointer at offset 12, so
    /// index 3 lands at data + 192. A negative or too-large index goes to
    /// AfxThrowInvalidArgException; the null return is reached only if that call comes back.
    /// </summary>
    internal static unsafe CFlowStreamState* FlowStreamArrayGetAt(CFlowStreamArray* self, int nIndex) {
        if (nIndex < 0 || nIndex >= *(int*)((nint)self + 8 + 8))
        {
          AfxThrowInvalidArgException();
          return null;
        }
        return (CFlowStreamState*)(*(int*)((nint)self + 8 + 4) + nIndex * 0x40);
    }
    internal static unsafe int FlowComponentGetValue(CFlowComponent* self) {
        return *(int*)((nint)self + 8);
    }
    /// <summary>
    /// The int at offset 12 is cast straight to the enum, so an unlisted number becomes an unnamed
    /// enum value rather than an error.
    /// </summary>
    internal static unsafe FlowStreamPhysicalPhase FlowComponentGetPhase(CFlowComponent* self) {
        return (FlowStreamPhysicalPhase)(*(int*)((nint)self + 12));
    }
    internal static unsafe uint FlowComponentGetFirstTag(CFlowComponent* self) {
        return *(uint*)((nint)self + 40);
    }
    internal static unsafe uint FlowComponentGetSecondTag(CFlowComponent* self) {
        return *(uint*)((nint)self + 44);
    }
    /// <summary>
    /// The transition flag at offset 4 is a separate field from the running and available flags at
    /// 141 and 140.
    /// </summary>
    internal static unsafe void AnimatedReplaySetTransition(CAnimatedReplay* self, bool bTransition) {
        *(bool*)((nint)self + 4) = bTransition;
    }
    internal static unsafe bool AnimatedReplayIsAvailable(CAnimatedReplay* self) {
        return *(byte*)((nint)self + 140) != 0;
    }
    internal static unsafe bool AnimatedReplayIsRunning(CAnimatedReplay* self) {
        return *(byte*)((nint)self + 141) != 0;
    }
    internal static unsafe CWnd* AnimatedReplayGetWindow(CAnimatedReplay* self) {
        return (CWnd*)*(int*)((nint)self + 136);
    }
    internal static unsafe CRefineryProjDoc* AnimatedReplayGetProjectDoc(CAnimatedReplay* self) {
        return (CRefineryProjDoc*)*(int*)((nint)self + 172);
    }
    internal static unsafe float AnimatedReplayGetTimeStep(CAnimatedReplay* self) {
        return *(float*)((nint)self + 144);
    }
    /// <summary>
    /// Both add methods forward to the descriptive attribute array embedded at offset 108 and
    /// return whatever iwm or iwn returns.
    /// </summary>
    internal static unsafe int AnimatedReplayAddAttributeWithDescription(CAnimatedReplay* self, char* lpszDescription, CDescriptiveDataAttribute* attrib) {
        return iwm((CDescriptiveDataAttributeArray*)((nint)self + 108), lpszDescription, attrib);
    }
    internal static unsafe int AnimatedReplayAddAttribute(CAnimatedReplay* self, CDescriptiveDataAttribute* attrib) {
        return iwn((CDescriptiveDataAttributeArray*)((nint)self + 108), attrib);
    }
    /// <summary>
    /// The state flag at offset 1496 is adjacent to the option flag at 1497 written by
    /// CAnimationSummaryPanel_OnClickedOption.
    /// </summary>
    internal static unsafe bool AnimationSummaryPanelGetState(CAnimationSummaryPanel* self) {
        return *(byte*)((nint)self + 1496) != 0;
    }
    internal static unsafe void AnimationSummaryPanelSetState(CAnimationSummaryPanel* self, bool b) {
        *(bool*)((nint)self + 1496) = b;
    }
    internal static unsafe CAnimationSummaryPanel* AnimationControlPanelGetSummaryPanel(CAnimationControlPanel_II* self) {
        return (CAnimationSummaryPanel*)*(int*)((nint)self + 2276);
    }
    /// <summary>
    /// Only the presence byte at offset 4 is used here; a zero byte means null. Assign copies just
    /// that byte, so any stored value in a derived layout is not copied.
    /// </summary>
    internal static unsafe bool NullableValueIsNull(CNullableValue* self) {
        return 0 == *(byte*)((nint)self + 4);
    }
    internal static unsafe void NullableValueSetHasValue(CNullableValue* self) {
        *(bool*)((nint)self + 4) = true;
    }
    internal static unsafe void NullableValueClear(CNullableValue* self) {
        *(bool*)((nint)self + 4) = false;
    }
    internal static unsafe CNullableValue* NullableValueAssign(CNullableValue* self, CNullableValue* rhs) {
        *(byte*)((nint)self + 4) = *(byte*)((nint)rhs + 4);
        return self;
    }
    /// <summary>
    /// The base attribute holds one string at offset 4, copied through ise. The derived assigns
    /// repeat this step before copying their own field at offset 8.
    /// </summary>
    internal static unsafe CExpAttribBase* ExpAttribBaseAssign(CExpAttribBase* self, CExpAttribBase* rhs) {
        ise((ATL.cf*)((nint)self + 4), (ATL.cf*)((nint)rhs + 4));
        return self;
    }
    /// <summary>
    /// The base clone always returns null, so callers must handle null from a base-typed attribute.
    /// </summary>
    internal static unsafe CExpAttribBase* ExpAttribBaseClone(CExpAttribBase* self) {
        return null;
    }
    /// <summary>
    /// Tests bit 0 of the int at offset 24 of the archive: clear picks foi, set picks foj. Every
    /// derived Serialize runs this base step first with the same test, so the base string and the
    /// derived field always move in the same direction and in the same order.
    /// </summary>
    internal static unsafe void ExpAttribBaseSerialize(CExpAttribBase* self, CArchive* ar) {
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
          foi(ar, (ATL.cf*)((nint)self + 4));
        }
        else
        {
          foj(ar, (ATL.cf*)((nint)self + 4));
        }
    }
    internal static unsafe CExpAttribCString* ExpAttribCStringAssign(CExpAttribCString* self, CExpAttribCString* rhs) {
        ise((ATL.cf*)((nint)self + 4), (ATL.cf*)((nint)rhs + 4));
        ise((ATL.cf*)((nint)self + 8), (ATL.cf*)((nint)rhs + 8));
        return self;
    }
    /// <summary>
    /// Allocates 12 bytes (string at 4, second string at 8) and copy-constructs into them with fbd.
    /// If the copy constructor throws, constructed stays false and the finally block releases the
    /// allocation through ___CxxCallUnwindDelDtor. A null allocation gives a null result without
    /// calling fbd.
    /// </summary>
    internal static unsafe CExpAttribCString* ExpAttribCStringClone(CExpAttribCString* self) {
        CExpAttribCString* memory = (CExpAttribCString*)@new(12u);
        bool constructed = false;
        CExpAttribCString* copy;
        try
        {
          copy = memory != null ? fbd(memory, self) : null;
          constructed = true;
        }
        finally
        {
          if (!constructed)
          {
            ___CxxCallUnwindDelDtor(&eov, memory);
          }
        }
        return copy;
    }
    internal static unsafe void ExpAttribCStringSerialize(CExpAttribCString* self, CArchive* ar) {
        ExpAttribBaseSerialize((CExpAttribBase*)self, ar);
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
          foi(ar, (ATL.cf*)((nint)self + 8));
        }
        else
        {
          foj(ar, (ATL.cf*)((nint)self + 8));
        }
    }
    internal static unsafe CExpAttribDouble* ExpAttribDoubleAssign(CExpAttribDouble* self, CExpAttribDouble* rhs) {
        ise((ATL.cf*)((nint)self + 4), (ATL.cf*)((nint)rhs + 4));
        *(double*)((nint)self + 8) = *(double*)((nint)rhs + 8);
        return self;
    }
    /// <summary>
    /// Same allocate-then-construct guard as the string clone, with 16 bytes to fit the double at
    /// offset 8. Construction uses fbj.
    /// </summary>
    internal static unsafe CExpAttribDouble* ExpAttribDoubleClone(CExpAttribDouble* self) {
        CExpAttribDouble* memory = (CExpAttribDouble*)@new(16u);
        bool constructed = false;
        CExpAttribDouble* copy;
        try
        {
          copy = memory != null ? fbj(memory, self) : null;
          constructed = true;
        }
        finally
        {
          if (!constructed)
          {
            ___CxxCallUnwindDelDtor(&eov, memory);
          }
        }
        return copy;
    }
    /// <summary>
    /// In the storing direction epb receives the double by value; in the loading direction epc
    /// receives its address so it can write the field.
    /// </summary>
    internal static unsafe void ExpAttribDoubleSerialize(CExpAttribDouble* self, CArchive* ar) {
        ExpAttribBaseSerialize((CExpAttribBase*)self, ar);
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
          epb(ar, *(double*)((nint)self + 8));
        }
        else
        {
          epc(ar, (double*)((nint)self + 8));
        }
    }
    internal static unsafe CExpAttribInt* ExpAttribIntAssign(CExpAttribInt* self, CExpAttribInt* rhs) {
        ise((ATL.cf*)((nint)self + 4), (ATL.cf*)((nint)rhs + 4));
        *(int*)((nint)self + 8) = *(int*)((nint)rhs + 8);
        return self;
    }
    /// <summary>
    /// Same guarded clone pattern with a 12-byte block for the int at offset 8, built by fbp.
    /// </summary>
    internal static unsafe CExpAttribInt* ExpAttribIntClone(CExpAttribInt* self) {
        CExpAttribInt* memory = (CExpAttribInt*)@new(12u);
        bool constructed = false;
        CExpAttribInt* copy;
        try
        {
          copy = memory != null ? fbp(memory, self) : null;
          constructed = true;
        }
        finally
        {
          if (!constructed)
          {
            ___CxxCallUnwindDelDtor(&eov, memory);
          }
        }
        return copy;
    }
    /// <summary>
    /// Mirrors the double case: jil gets the int value, jim gets a pointer to fill in.
    /// </summary>
    internal static unsafe void ExpAttribIntSerialize(CExpAttribInt* self, CArchive* ar) {
        ExpAttribBaseSerialize((CExpAttribBase*)self, ar);
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
          jil(ar, *(int*)((nint)self + 8));
        }
        else
        {
          jim(ar, (int*)((nint)self + 8));
        }
    }
    internal static unsafe CTaroUpstreamData* RBDDocGetUpstreamData(CRBDDoc* self) {
        return (CTaroUpstreamData*)*(int*)((nint)self + 2232);
    }
    internal static unsafe CModelViewManager* DocFrameGetViewManager(CDocFrame* self) {
        return (CModelViewManager*)*(int*)((nint)self + 3352);
    }
    internal static unsafe int DocFrameGetValue(CDocFrame* self) {
        return *(int*)((nint)self + 3368);
    }
    /// <summary>
    /// The map view is embedded at offset 25792 inside the frame, so this returns an interior
    /// address, not a stored pointer.
    /// </summary>
    internal static unsafe CMapViewWnd* AppFrameGetMapView(CAppFrame* self) {
        return (CMapViewWnd*)((nint)self + 25792);
    }
    internal static unsafe CBufferLogicArray* SummingSubnetworkGetLogicArray(CSummingSubnetwork* self) {
        return (CBufferLogicArray*)((nint)self + 884);
    }
    /// <summary>
    /// The base-unit getters ignore self and return fixed units: meters for distance, meters per
    /// second for speed, and hours for time.
    /// </summary>
    internal static unsafe DistUnitsEnum DistanceGetBaseUnits(CDistance* self) {
        return DistUnitsEnum.Meters;
    }
    internal static unsafe SpeedUnitsEnum SpeedGetBaseUnits(CSpeed* self) {
        return SpeedUnitsEnum.MetersPerSecond;
    }
    internal static unsafe ScalarTime.TimeUnitsEnum TimeGetBaseUnits(ScalarTime.CTime* self) {
        return ScalarTime.TimeUnitsEnum.Hours;
    }
    /// <summary>
    /// Copies the flag byte at 4 and the two doubles at 8 and 16. The first four bytes of self are
    /// left unchanged; the distribution assign below does the same.
    /// </summary>
    internal static unsafe CLatLongPos* LatLongPosAssign(CLatLongPos* self, CLatLongPos* rhs) {
        *(byte*)((nint)self + 4) = *(byte*)((nint)rhs + 4);
        *(double*)((nint)self + 8) = *(double*)((nint)rhs + 8);
        *(double*)((nint)self + 16) = *(double*)((nint)rhs + 16);
        return self;
    }
    internal static unsafe CDistributionBase* DistributionBaseAssign(CDistributionBase* self, CDistributionBase* rhs) {
        *(byte*)((nint)self + 4) = *(byte*)((nint)rhs + 4);
        *(int*)((nint)self + 8) = *(int*)((nint)rhs + 8);
        return self;
    }
    /// <summary>
    /// Groups distribution types into four categories: 0 for Constant and Discrete, 1 for Uniform,
    /// Weibull and Gamma, 2 for Normal, Triangular and LogNormal, and 3 for Exponential. Any enum
    /// value not listed keeps the initial 0, so it falls in the same category as Constant.
    /// </summary>
    internal static int DistributionCategory(DistributionTypeEnum distType) {
        int category = 0;
        switch (distType)
        {
          case DistributionTypeEnum.Constant:
          case DistributionTypeEnum.Discrete:
            category = 0;
            break;
          case DistributionTypeEnum.Uniform:
          case DistributionTypeEnum.Weibull:
          case DistributionTypeEnum.Gamma:
            category = 1;
            break;
          case DistributionTypeEnum.Normal:
          case DistributionTypeEnum.Triangular:
          case DistributionTypeEnum.LogNormal:
            category = 2;
            break;
          case DistributionTypeEnum.Exponential:
            category = 3;
            break;
        }
        return category;
    }
    internal static unsafe double RefineryTransportGetValue(CRefineryTransport* self) {
        return *(double*)((nint)self + 848);
    }
    /// <summary>
    /// Zeros all four 8-byte fields: two doubles at 0 and 24, and two longs at 8 and 16. Destroy
    /// has nothing to release.
    /// </summary>
    internal static unsafe CAnimationReplayStopwatch* StopwatchConstruct(CAnimationReplayStopwatch* self) {
        *(double*)self = 0d;
        *(long*)((nint)self + 8) = 0L;
        *(long*)((nint)self + 16) = 0L;
        *(double*)((nint)self + 24) = 0d;
        return self;
    }
    internal static unsafe void StopwatchDestroy(CAnimationReplayStopwatch* self) {
    }
    /// <summary>
    /// Always runs the fub teardown. The memory itself is freed only when bit 0 of flags is set, so
    /// the same routine serves both in-place destruction and deletion. self is returned either way,
    /// even after delete.
    /// </summary>
    internal static unsafe void* AnimatedReplayManagedProxyDelete(CAnimatedReplayManagedProxy* self, uint flags) {
        fub(self);
        if ((flags & 1u) != 0u)
        {
          delete((void*)self);
        }
        return (void*)self;
    }
    /// <summary>
    /// Also moves the current time at offset 148 to TimeBegin, so setting a range rewinds playback
    /// to its start.
    /// </summary>
    internal static unsafe void AnimatedReplaySetTimeRange(CAnimatedReplay* self, float TimeBegin, float TimeEnd) {
        *(float*)((nint)self + 152) = TimeBegin;
        *(float*)((nint)self + 156) = TimeEnd;
        *(float*)((nint)self + 148) = TimeBegin;
    }
    /// <summary>
    /// The base step at 144 is kept as given. The effective step at 160 is the base step times 10
    /// when the fast flag at 164 is set; for example, a step of 0.5 becomes 5.0 in fast mode and
    /// stays 0.5 otherwise.
    /// </summary>
    internal static unsafe void AnimatedReplaySetTimeStep(CAnimatedReplay* self, float TimeStep) {
        *(float*)((nint)self + 144) = TimeStep;
        *(float*)((nint)self + 160) = TimeStep;
        if (*(byte*)((nint)self + 164) != 0)
        {
          *(float*)((nint)self + 160) = TimeStep * 10f;
        }
    }
    internal static unsafe float AnimatedReplayGetTimeBegin(CAnimatedReplay* self) {
        return *(float*)((nint)self + 152);
    }
    internal static unsafe float AnimatedReplayGetTimeEnd(CAnimatedReplay* self) {
        return *(float*)((nint)self + 156);
    }
    internal static unsafe float AnimatedReplayGetCurrentTime(CAnimatedReplay* self) {
        return *(float*)((nint)self + 148);
    }
    /// <summary>
    /// The running flag is set before the state group at offset 168 is notified, so listeners that
    /// query AnimatedReplayIsRunning already see true.
    /// </summary>
    internal static unsafe void AnimatedReplayBegin(CAnimatedReplay* self) {
        *(bool*)((nint)self + 141) = true;
        fgc((CStateGroup*)*(int*)((nint)self + 168), STATECHANGE.BEGIN);
    }
    /// <summary>
    /// fer runs first, then running is cleared before the END notification, so listeners see the
    /// replay as stopped.
    /// </summary>
    internal static unsafe void AnimatedReplayEnd(CAnimatedReplay* self) {
        fer(self);
        *(bool*)((nint)self + 141) = false;
        fgc((CStateGroup*)*(int*)((nint)self + 168), STATECHANGE.END);
    }
    /// <summary>
    /// Re-applying the current base step recomputes the effective step from the fast flag. The
    /// timer is then killed so no further ticks arrive after the stop.
    /// </summary>
    internal static unsafe void AnimatedReplayStop(CAnimatedReplay* self) {
        fec(self);
        AnimatedReplaySetTimeStep(self, *(float*)((nint)self + 144));
        AnimatedReplayKillTimer(self);
    }
    /// <summary>
    /// Recomputes the effective step from the base step each time, so toggling fast on and off
    /// never compounds the factor. For a base of 2.0, fast gives 20.0 and normal gives 2.0 again.
    /// </summary>
    internal static unsafe void AnimatedReplaySetFast(CAnimatedReplay* self, bool bFast) {
        *(bool*)((nint)self + 164) = bFast;
        if (bFast)
        {
          *(float*)((nint)self + 160) = *(float*)((nint)self + 144) * 10f;
        }
        else
        {
          *(float*)((nint)self + 160) = *(float*)((nint)self + 144);
        }
    }
    /// <summary>
    /// These constant factors match the multipliers used by AnimatedReplaySetTimeStep and
    /// AnimatedReplaySetFast: 1 for normal and 10 for fast.
    /// </summary>
    internal static unsafe int AnimatedReplayGetNormalFactor(CAnimatedReplay* self) {
        return 1;
    }
    internal static unsafe int AnimatedReplayGetFastFactor(CAnimatedReplay* self) {
        return 10;
    }
    /// <summary>
    /// The fast flag is cleared before SetTimeStep, so the effective step restarts equal to the
    /// base step. The two start variants differ only in the bool passed to feq.
    /// </summary>
    internal static unsafe void AnimatedReplayStartWithOption(CAnimatedReplay* self) {
        fer(self);
        *(bool*)((nint)self + 141) = true;
        fgc((CStateGroup*)*(int*)((nint)self + 168), STATECHANGE.BEGIN);
        *(bool*)((nint)self + 164) = false;
        AnimatedReplaySetTimeStep(self, *(float*)((nint)self + 144));
        feq(self, true);
    }
    internal static unsafe void AnimatedReplayStartWithoutOption(CAnimatedReplay* self) {
        fer(self);
        *(bool*)((nint)self + 141) = true;
        fgc((CStateGroup*)*(int*)((nint)self + 168), STATECHANGE.BEGIN);
        *(bool*)((nint)self + 164) = false;
        AnimatedReplaySetTimeStep(self, *(float*)((nint)self + 144));
        feq(self, false);
    }
    /// <summary>
    /// A zero id means no timer is active, which makes repeated calls harmless. After KillTimer
    /// with a null window handle, both the stored id and the static cgc are reset to 0.
    /// </summary>
    internal static unsafe void AnimatedReplayKillTimer(CAnimatedReplay* self) {
        uint timerId = *(uint*)((nint)self + 104);
        if (timerId != 0u)
        {
          KillTimer(0, timerId);
          *(int*)((nint)self + 104) = 0;
          cgc = 0;
        }
    }
    /// <summary>
    /// Works on the tag collection embedded at offset 32. Animating calls fnt with the tag;
    /// otherwise the tag is written into the slot that fqw returns for it.
    /// </summary>
    internal static unsafe void AnimatedReplaySetTagAnimated(CAnimatedReplay* self, uint tag, bool bAnimate) {
        if (bAnimate)
        {
          fnt((tc*)((nint)self + 32), tag);
        }
        else
        {
          *(uint*)fqw((tc*)((nint)self + 32), tag) = tag;
        }
    }
    /// <summary>
    /// The searcher handle at offset 180 is optional. Without it the method returns 0 and leaves
    /// *tag untouched.
    /// </summary>
    internal static unsafe int AnimatedReplayFindTag(CAnimatedReplay* self, ATL.cf* refStr, CDWordArray* SearchTypes, uint* tag) {
        int result = 0;
        uint searcher = *(uint*)((nint)self + 180);
        if (searcher != 0u)
        {
          result = fue(searcher, refStr, SearchTypes, tag);
        }
        return result;
    }
    /// <summary>
    /// Records GetTickCount into offset 8 only when the flag at 165 is set. The millisecond count
    /// is stored as an int and wraps after about 49.7 days, so differences should be taken with
    /// wrapping in mind.
    /// </summary>
    internal static unsafe void CAnimatedReplay_MarkTime(CAnimatedReplay* self) {
        if (*(byte*)((nint)self + 165) != 0)
        {
          *(int*)((nint)self + 8) = (int)GetTickCount();
        }
    }
    internal static unsafe CRuntimeClass* CAnimationControlPanel_II_GetBaseClass() {
        return ivp();
    }
    internal static unsafe void HelpEnabledDlgDestroy(CHelpEnabledDlg* self) {
        ivq((CAnchorDlg*)self);
    }
    /// <summary>
    /// Base exchange runs first, then each control ID is bound to a CWnd embedded in the panel at
    /// the given offset. The summary panel pointer at offset 2276 is not among them.
    /// </summary>
    internal static unsafe void CAnimationControlPanel_II_DoDataExchange(CAnimationControlPanel_II* self, CDataExchange* pDX) {
        iwp((CHelpEnabledDlg*)self, pDX);
        DDX_Control(pDX, 3092, (CWnd*)((nint)self + 1928));
        DDX_Control(pDX, 3098, (CWnd*)((nint)self + 2044));
        DDX_Control(pDX, 3102, (CWnd*)((nint)self + 2160));
        DDX_Control(pDX, 3087, (CWnd*)((nint)self + 192));
        DDX_Control(pDX, 3089, (CWnd*)((nint)self + 340));
        DDX_Control(pDX, 3088, (CWnd*)((nint)self + 488));
        DDX_Control(pDX, 3095, (CWnd*)((nint)self + 636));
        DDX_Control(pDX, 3091, (CWnd*)((nint)self + 784));
        DDX_Control(pDX, 3090, (CWnd*)((nint)self + 932));
        DDX_Control(pDX, 3094, (CWnd*)((nint)self + 1080));
        DDX_Control(pDX, 1014, (CWnd*)((nint)self + 1228));
        DDX_Control(pDX, 3104, (CWnd*)((nint)self + 1344));
        DDX_Control(pDX, 3105, (CWnd*)((nint)self + 1576));
        DDX_Control(pDX, 3106, (CWnd*)((nint)self + 1692));
        DDX_Control(pDX, 3064, (CWnd*)((nint)self + 1808));
        DDX_Control(pDX, 3109, (CWnd*)((nint)self + 1460));
    }
    internal static unsafe AFX_MSGMAP* CAnimationControlPanel_II_GetMessageMap(CAnimationControlPanel_II* self) {
        return ffx();
    }
    /// <summary>
    /// Always reports HTCAPTION (2), so a press anywhere in the panel is treated as a caption hit
    /// and drags the window.
    /// </summary>
    internal static unsafe int CAnimationControlPanel_II_OnNcHitTest(CAnimationControlPanel_II* self, CPoint point) {
        return 2;
    }
    internal static unsafe void AnimationControlPanelOnNoOpFirst(CAnimationControlPanel_II* self) {
    }
    internal static unsafe void AnimationControlPanelOnNoOpSecond(CAnimationControlPanel_II* self) {
    }
    /// <summary>
    /// The anchor layout from ivs runs first, then fgs, then the whole window is invalidated with
    /// erase so the moved controls repaint cleanly.
    /// </summary>
    internal static unsafe void CAnimationControlPanel_II_OnSize(CAnimationControlPanel_II* self, uint nType, int cx, int cy) {
        ivs((CAnchorDlg*)self, nType, cx, cy);
        fgs(self);
        InvalidateRect((HWND__*)*(int*)((nint)self + 32), null, 1);
    }
    /// <summary>
    /// The brush is created once from the static color cbh and shared in the static dbn by every
    /// panel. CTLCOLOR_STATIC (6) always gets it, and CTLCOLOR_BTN (3) gets it only when itg
    /// returns nonzero low four bits. Every other case falls back to the default handler in itr.
    /// </summary>
    internal static unsafe HBRUSH__* CAnimationControlPanel_II_OnCtlColor(CAnimationControlPanel_II* self, CDC* pDC, CWnd* pWnd, uint nCtlColor) {
        if (dbn == null)
        {
          dbn = CreateSolidBrush(cbh);
        }
        if (nCtlColor == 6u)
        {
          iwd(pDC, 1);
          return dbn;
        }
        if (nCtlColor == 3u && (itg(pWnd) & 0xfu) != 0u)
        {
          iwd(pDC, 1);
          return dbn;
        }
        return itr((CWnd*)self, pDC, pWnd, nCtlColor);
    }
    /// <summary>
    /// Deleting the cached brush and nulling it makes the next OnCtlColor create a fresh one, so a
    /// color change takes effect on the repaint requested below.
    /// </summary>
    internal static unsafe void AnimationControlPanelOnSysColorChange(CAnimationControlPanel_II* self) {
        itt((CWnd*)self);
        if (dbn != null)
        {
          DeleteObject((void*)dbn);
          dbn = null;
        }
        InvalidateRect((HWND__*)*(int*)((nint)self + 32), null, 1);
    }
    internal static unsafe void AnimationControlPanelOnClose(CAnimationControlPanel_II* self) {
        fgh(self);
    }
    /// <summary>
    /// When a window handle is stored at offset 2312, each message is first sent to it as message
    /// WM_USER + 7 with the MSG pointer as lParam. Normal dialog pretranslation then runs
    /// regardless of that send's result.
    /// </summary>
    internal static unsafe int CAnimationControlPanel_II_PreTranslateMessage(CAnimationControlPanel_II* self, tagMSG* pMsg) {
        HWND__* targetWindow = (HWND__*)*(int*)((nint)self + 2312);
        if (targetWindow != null)
        {
          SendMessageW(targetWindow, 0x407u, 0u, pMsg);
        }
        return ivj((CDialog*)self, pMsg);
    }
    internal static unsafe CRuntimeClass* ThemedCloseButtonGetBaseClass() {
        return ixp();
    }
    internal static unsafe AFX_MSGMAP* CThemedCloseButton_GetMessageMap(CThemedCloseButton* self) {
        return fhg();
    }
    /// <summary>
    /// Hover sets the visual state at offset 116 to 1 and leaving sets it to 2; both repaint the
    /// button with erase. Leave also calls fhi(false, true), while mouse move calls fhi(true, true)
    /// before itu.
    /// </summary>
    internal static unsafe int CThemedCloseButton_OnMouseHover(CThemedCloseButton* self, uint wParam, int lParam) {
        *(int*)((nint)self + 116) = 1;
        InvalidateRect((HWND__*)*(int*)((nint)self + 32), null, 1);
        return 0;
    }
    internal static unsafe int ThemedCloseButtonOnMouseLeave(CThemedCloseButton* self, uint wParam, int lParam) {
        *(int*)((nint)self + 116) = 2;
        InvalidateRect((HWND__*)*(int*)((nint)self + 32), null, 1);
        fhi(self, false, true);
        return 0;
    }
    internal static unsafe void ThemedCloseButtonOnMouseMove(CThemedCloseButton* self, uint nFlags, CPoint point) {
        fhi(self, true, true);
        itu((CWnd*)self);
    }
    internal static unsafe CRuntimeClass* CAnimationSummaryPanel_GetBaseClass() {
        return ivp();
    }
    internal static unsafe AFX_MSGMAP* CAnimationSummaryPanel_GetMessageMap(CAnimationSummaryPanel* self) {
        return fhq();
    }
    /// <summary>
    /// Passes the int stored at offset 180 to fgh, the same routine the control panel's OnClose
    /// calls with itself.
    /// </summary>
    internal static unsafe void AnimationSummaryPanelOnClose(CAnimationSummaryPanel* self) {
        fgh(*(int*)((nint)self + 180));
    }
    /// <summary>
    /// Panel 0 passes 1 to the control at 568 and 0 to the nine others, then calls fhz. Panel 1
    /// passes 0 to 568 and 1 to the rest. Any other value, including -1 when no tab is selected,
    /// passes 0 to all ten.
    /// </summary>
    internal static unsafe void CAnimationSummaryPanel_SelectDataSetPanel(CAnimationSummaryPanel* self, int nPanel) {
        int filler;
        int panelFiller;
        if (nPanel == 0)
        {
          filler = 1;
          panelFiller = 0;
        }
        else
        {
          filler = 0;
          panelFiller = nPanel == 1 ? 1 : 0;
        }
        itn((CWnd*)((nint)self + 568), filler);
        itn((CWnd*)((nint)self + 204), panelFiller);
        itn((CWnd*)((nint)self + 328), panelFiller);
        itn((CWnd*)((nint)self + 684), panelFiller);
        itn((CWnd*)((nint)self + 800), panelFiller);
        itn((CWnd*)((nint)self + 916), panelFiller);
        itn((CWnd*)((nint)self + 1032), panelFiller);
        itn((CWnd*)((nint)self + 1264), panelFiller);
        itn((CWnd*)((nint)self + 1380), panelFiller);
        itn((CWnd*)((nint)self + 1148), panelFiller);
        if (filler != 0)
        {
          fhz(self);
        }
    }
    /// <summary>
    /// The CWnd offsets bound here match the handles read by the handlers: each control's window
    /// handle is 32 bytes into it. For example, 204 + 32 = 236 and 568 + 32 = 600.
    /// </summary>
    internal static unsafe void CAnimationSummaryPanel_DoDataExchange(CAnimationSummaryPanel* self, CDataExchange* pDX) {
        iwp((CHelpEnabledDlg*)self, pDX);
        DDX_Control(pDX, 3126, (CWnd*)((nint)self + 204));
        DDX_Control(pDX, 3127, (CWnd*)((nint)self + 328));
        DDX_Control(pDX, 1863, (CWnd*)((nint)self + 568));
        DDX_Control(pDX, 3130, (CWnd*)((nint)self + 684));
        DDX_Control(pDX, 3131, (CWnd*)((nint)self + 800));
        DDX_Control(pDX, 3132, (CWnd*)((nint)self + 916));
        DDX_Control(pDX, 3133, (CWnd*)((nint)self + 1032));
        DDX_Control(pDX, 3135, (CWnd*)((nint)self + 1264));
        DDX_Control(pDX, 3134, (CWnd*)((nint)self + 1380));
        DDX_Control(pDX, 1125, (CWnd*)((nint)self + 1148));
        DDX_Control(pDX, 3141, (CWnd*)((nint)self + 1500));
    }
    /// <summary>
    /// LB_GETCURSEL returns -1 (LB_ERR) when nothing is selected, and then nothing happens.
    /// Otherwise the item data is taken as the CSubNetwork pointer stored for that row and handed
    /// to fia.
    /// </summary>
    internal static unsafe void CAnimationSummaryPanel_OnSelChangeSubNetwork(CAnimationSummaryPanel* self) {
        int result;
        result = SendMessageW((HWND__*)*(int*)((nint)self + 600), LB_GETCURSEL, 0u, 0);
        if (result != -1)
        {
          result = SendMessageW((HWND__*)*(int*)((nint)self + 600), LB_GETITEMDATA, (uint)result, 0);
          fia(self, (CSubNetwork*)result);
        }
    }
    /// <summary>
    /// Queries the handle at 236, which belongs to the check list embedded at 204. The count is
    /// re-queried on every pass, so items added or removed during the loop change where it stops;
    /// an empty list does nothing.
    /// </summary>
    internal static unsafe void CAnimationSummaryPanel_OnCheckAllPrimary(CAnimationSummaryPanel* self) {
        int index = 0;
        if (0 < SendMessageW((HWND__*)*(int*)((nint)self + 236), LB_GETCOUNT, 0u, 0))
        {
          CCheckListBox* checkListBox = (CCheckListBox*)((nint)self + 204);
          do {
            ixs(checkListBox, index, 1);
            index = index + 1;
          } while (index < SendMessageW((HWND__*)*(int*)((nint)self + 236), LB_GETCOUNT, 0u, 0));
        }
    }
    internal static unsafe void CAnimationSummaryPanel_OnUncheckAllPrimary(CAnimationSummaryPanel* self) {
        int index = 0;
        if (0 < SendMessageW((HWND__*)*(int*)((nint)self + 236), LB_GETCOUNT, 0u, 0))
        {
          CCheckListBox* checkListBox = (CCheckListBox*)((nint)self + 204);
          do {
            ixs(checkListBox, index, 0);
            index = index + 1;
          } while (index < SendMessageW((HWND__*)*(int*)((nint)self + 236), LB_GETCOUNT, 0u, 0));
        }
    }
    /// <summary>
    /// Same loop as the primary list, applied to the secondary check list at 328 through its handle
    /// at 360.
    /// </summary>
    internal static unsafe void CAnimationSummaryPanel_OnCheckAllSecondary(CAnimationSummaryPanel* self) {
        int index = 0;
        if (0 < SendMessageW((HWND__*)*(int*)((nint)self + 360), LB_GETCOUNT, 0u, 0))
        {
          CCheckListBox* checkListBox = (CCheckListBox*)((nint)self + 328);
          do {
            ixs(checkListBox, index, 1);
            index = index + 1;
          } while (index < SendMessageW((HWND__*)*(int*)((nint)self + 360), LB_GETCOUNT, 0u, 0));
        }
    }
    internal static unsafe void CAnimationSummaryPanel_OnUncheckAllSecondary(CAnimationSummaryPanel* self) {
        int index = 0;
        if (0 < SendMessageW((HWND__*)*(int*)((nint)self + 360), LB_GETCOUNT, 0u, 0))
        {
          CCheckListBox* checkListBox = (CCheckListBox*)((nint)self + 328);
          do {
            ixs(checkListBox, index, 0);
            index = index + 1;
          } while (index < SendMessageW((HWND__*)*(int*)((nint)self + 360), LB_GETCOUNT, 0u, 0));
        }
    }
    /// <summary>
    /// Any nonzero BM_GETCHECK result, checked or indeterminate, stores true in the option flag at
    /// offset 1497. Only unchecked stores false.
    /// </summary>
    internal static unsafe void CAnimationSummaryPanel_OnClickedOption(CAnimationSummaryPanel* self) {
        int checkState;
        if (SendMessageW((HWND__*)*(int*)((nint)self + 1180), BM_GETCHECK, 0u, 0) == 0)
        {
          checkState = 0;
        }
        else
        {
          checkState = 1;
        }
        *(bool*)((nint)self + 1497) = checkState != 0;
    }
    /// <summary>
    /// Unlike the control panel, this one repositions its anchored controls from the collection at
    /// 184 and invalidates without erasing the background.
    /// </summary>
    internal static unsafe void CAnimationSummaryPanel_OnSize(CAnimationSummaryPanel* self, uint nType, int cx, int cy) {
        ivs((CAnchorDlg*)self, nType, cx, cy);
        iwj((CWndAnchorCollection*)((nint)self + 184), 0);
        InvalidateRect((HWND__*)*(int*)((nint)self + 32), null, 0);
    }
    /// <summary>
    /// Sends TCM_GETCURSEL to the tab control at 1500, whose handle is at 1532. The selected index
    /// is passed straight to SelectDataSetPanel, and the notification result is always set to 0.
    /// </summary>
    internal static unsafe void CAnimationSummaryPanel_OnSelChangeTab(CAnimationSummaryPanel* self, tagNMHDR* pNMHDR, int* pResult) {
        int result;
        result = SendMessageW((HWND__*)*(int*)((nint)self + 1532), TCM_GETCURSEL, 0u, 0);
        CAnimationSummaryPanel_SelectDataSetPanel(self, result);
        *pResult = 0;
    }
    internal static unsafe CRuntimeClass* SetSimClockDialogGetBaseClass() {
        return ivf();
    }
    internal static unsafe void CSetSimClockDialog_DoDataExchange(CSetSimClockDialog* self, CDataExchange* pDX) {
        DDX_Text(pDX, 0x3ff, (float*)((nint)self + 152));
    }
    /// <summary>
    /// True exactly when isg returns 0 for the first string and the buffer iry obtains from the
    /// second.
    /// </summary>
    internal static unsafe bool StringEquals(ATL.cf* str1, ATL.cf* str2) {
        return 0 == isg(str1, iry((ATL.ij*)str2));
    }
    /// <summary>
    /// Layout: data pointer at 0, count at 4, and a third int at 8, all zero for an empty array
    /// with no allocation.
    /// </summary>
    internal static unsafe ATL.ik* ShortArrayConstruct(ATL.ik* self) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        return self;
    }
    internal static unsafe int ShortArrayGetCount(ATL.ik* self) {
        return *(int*)((nint)self + 4);
    }
    /// <summary>
    /// Frees the data block only when one exists, then zeros the count and the third field, so the
    /// array is reusable and a second call is a no-op.
    /// </summary>
    internal static unsafe void ShortArrayRemoveAll(ATL.ik* self) {
        uint data = *(uint*)self;
        if (data != 0u)
        {
          free((void*)data);
          *(int*)self = 0;
        }
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
    }
    /// <summary>
    /// Elements are 2 bytes, so index 5 resolves to data + 10. An index outside 0 to count minus 1
    /// raises a structured exception with flags 1 and no arguments; the null return after it is
    /// reached only if execution resumes.
    /// </summary>
    internal static unsafe ushort* ShortArrayGetAt(ATL.ik* self, int nIndex) {
        if (nIndex < 0 || nIndex >= *(int*)((nint)self + 4))
        {
            RaiseException(3221225612u, 1u, 0u, null);
            return null;
        }
        return (ushort*)(*(int*)self + nIndex * 2);
    }
}
