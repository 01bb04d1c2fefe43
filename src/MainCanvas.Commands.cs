internal partial class MainCanvas : Canvas
{
	public static int[] m_iaKA = new int[20];
	public static readonly J_String m_sIME = new J_String();
	public static sbyte[] m_sbaKey = new sbyte[20];
	public static short[] m_swaKey = new short[20];

	public void renewCostRForm()
	{
		// If the cursor cell (m_sdwa[13], m_sdwa[14]) equals the origin cell (m_iFY, m_iFX), the
		// cost becomes -1, the same value used below when no shared entry is found.
		if (m_sdwa[13] == m_iFY && m_sdwa[14] == m_iFX)
		{
			m_sqwCost = -1L;
			return;
		}
		int[] aRYX = FoBuild.getAll_RYX(m_sdwa[13], m_sdwa[14]);
		if (aRYX == null)
		{
			m_sqwCost = -1L;
			return;
		}
		// A null list at the origin becomes empty, so the loops find nothing. The first value in
		// the cursor list that also appears in the origin list wins. For example, cursor {5,9} and
		// origin {9} give m_iCmdPrm 9, cost 1000, and m_iNZ from getZ for 9 at the cursor.
		int[] aRYX2 = FoBuild.getAll_RYX(m_iFY, m_iFX) ?? new int[0];
		for (int i = 0; i < aRYX.Length; i++)
		{
			for (int k = 0; k < aRYX2.Length; k++)
			{
				if (aRYX[i] == aRYX2[k])
				{
					m_iCmdPrm = aRYX[i];
					m_sqwCost = 1000L;
					m_iNZ = FoBuild.getZ(aRYX[i], m_sdwa[13], m_sdwa[14]);
					return;
				}
			}
		}
		m_sqwCost = -1L;
	}

	public void buildProp()
	{
		// Debits the cost left by renewCostBuildProp, then places building m_iIdx at the cursor
		// cell (m_swa[4], m_swa[5]).
		addFund(-m_sqwCost);
		constructBuilding(m_swa[4], m_swa[5], m_iIdx, 0);
	}

	public void removeProp()
	{
		// Debits the cost left by renewCostRemoveProp before removing the building and setting the
		// cell's map type to 3.
		addFund(-m_sqwCost);
		Building.remove(m_swa[4], m_swa[5]);
		setMapTyp(m_swa[4], m_swa[5], 3);
	}

	public void renewCostBuildProp()
	{
		// Work happens only when the cursor leaves the cell cached in m_iNY/m_iNX, so repeated
		// calls on one cell neither recompute nor repaint. When isOwner returns 0, the land price
		// is added to the construction cost.
		if (m_swa[4] != m_iNY || m_swa[5] != m_iNX)
		{
			m_iNY = m_swa[4];
			m_iNX = m_swa[5];
			m_sqwCost = getConstructionCost(m_iIdx);
			if (Building.isOwner(m_swa[4], m_swa[5]) == 0)
			{
				m_sqwCost += getPrice(m_swa[4], m_swa[5]);
			}
			setWndCost(m_sqwCost);
			repaint();
		}
	}

	public void renewCostRemoveProp()
	{
		if (m_swa[4] != m_iNY || m_swa[5] != m_iNX)
		{
			m_iNY = m_swa[4];
			m_iNX = m_swa[5];
			// isOwner returning 0 gives cost -1. Otherwise the cost is a tenth of the construction
			// cost of the cell's current map type, by integer division: 5005 gives 500.
			if (Building.isOwner(m_swa[4], m_swa[5]) == 0)
			{
				m_sqwCost = -1L;
			}
			else
			{
				m_sqwCost = getConstructionCost(getMapTyp(m_swa[4], m_swa[5])) / 10L;
			}
			setWndCost(m_sqwCost);
			repaint();
		}
	}

	public void startWndYesNo()
	{
		m_bYesNo = 1;
		// Resets the yes/no window's selection to its first item.
		TUWnd2.m_ia2Pos[m_iWndYesNo] = 0;
		m_iYesNoY = 0;
		TUWnd.swapTextColor(m_iWndYesNo, 0);
	}

	public void to2DH()
	{
		// m_sba[5] holds the view mode, 0 to 4, as set by to2DH, to2D, toTV, toQV and to3D. The
		// scroll position is the cursor cell times 100.
		m_sba[5] = 0;
		m_sdwa[15] = m_swa[4] * 100;
		m_sdwa[16] = m_swa[5] * 100;
	}

	public void to2D()
	{
		m_sba[5] = 1;
		m_sdwa[15] = m_swa[4] * 100;
		m_sdwa[16] = m_swa[5] * 100;
	}

	public unsafe void toTV()
	{
		m_sba[5] = 2;
		clearGroundID();
		Module1.wglMakeCurrent(m_gl.m_hDC, Module1.g_hRC);
	}

	public unsafe void toQV()
	{
		m_sba[5] = 3;
		clearGroundID();
		// The cast to long makes the four-factor product 64-bit. The same values seed both
		// m_la[17]/[18] and m_la[15]/[16].
		m_la[17] = (long)m_swa[4] * 100L * m_swa[6] * 10L;
		m_la[15] = m_la[17];
		m_la[18] = (long)m_swa[5] * 100L * m_swa[6] * 10L;
		m_la[16] = m_la[18];
		Module1.wglMakeCurrent(m_gl.m_hDC, Module1.g_hRC);
	}

	public unsafe void to3D()
	{
		m_sba[5] = 4;
		Module1.wglMakeCurrent(m_gl.m_hDC, Module1.g_hRC);
	}

	public void startTrainView()
	{
		m_bTrainLock = 1;
		m_bTrainView = 1;
		m_sba[5] = (sbyte)(m_sba[5] | 8);
		to3D();
		// Each follow view sets its own m_iVV: 30 for train, 15 for traveler, 10 for car.
		m_iVV = 30;
		m_iVH = 0;
	}

	public void startTravelerView()
	{
		m_bTravelerLock = 1;
		m_bTravelerView = 1;
		m_sba[5] = (sbyte)(m_sba[5] | 8);
		to3D();
		m_iVV = 15;
		m_iVH = 0;
	}

	public void startCarView()
	{
		m_bCarLock = 1;
		m_bCarView = 1;
		m_sba[5] = (sbyte)(m_sba[5] | 8);
		to3D();
		m_iVV = 10;
		m_iVH = 0;
	}

	public void change3D()
	{
		// An active follow view is switched off and the mode advances through the switch.
		// Otherwise, in mode 4, a held lock starts its follow view, checking train, then traveler,
		// then car, and returns. The switch cycles 0→1→2→3→4, and 4 falls to default and returns
		// to 0.
		if (m_bTrainView != 0)
		{
			m_bTrainView = 0;
		}
		else if (m_bTravelerView != 0)
		{
			m_bTravelerView = 0;
		}
		else if (m_bCarView != 0)
		{
			m_bCarView = 0;
		}
		else
		{
			if (m_bTrainLock != 0 && m_sba[5] == 4)
			{
				startTrainView();
				repaint();
				return;
			}
			if (m_bTravelerLock != 0 && m_sba[5] == 4)
			{
				startTravelerView();
				repaint();
				return;
			}
			if (m_bCarLock != 0 && m_sba[5] == 4)
			{
				startCarView();
				repaint();
				return;
			}
		}
		switch (m_sba[5])
		{
			case 0:
				to2D();
				break;
			case 1:
				toTV();
				break;
			case 2:
				toQV();
				break;
			case 3:
				to3D();
				break;
			default:
				to2DH();
				break;
		}
		repaint();
	}

	public int[] getAllRail_FR()
	{
		// Keeps the values found in both start/end lists, in origin-list order, adding one copy
		// per matching pair. If either list is null, the result is empty.
		int[] aStartEnd2 = Rail.getAll_StartEnd(m_iFY, m_iFX);
		int[] aStartEnd = Rail.getAll_StartEnd(m_sdwa[13], m_sdwa[14]);
		int[] aRail = new int[0];
		if (aStartEnd != null && aStartEnd2 != null)
		{
			for (int k = 0; k < aStartEnd2.Length; k++)
			{
				int r = aStartEnd2[k];
				for (int l = 0; l < aStartEnd.Length; l++)
				{
					if (r == aStartEnd[l])
					{
						aRail = TUJLib.arrayadd(aRail, r);
					}
				}
			}
		}
		return aRail;
	}

	public int[] getRailListM(int y, int x, byte be)
	{
		// Output alternates rail and getCrossM result, as [rail, cross, rail, cross, …]. A null
		// list gives an empty array.
		int[] allM = Rail.getAllM(y, x, be);
		int n = 0;
		if (allM != null)
		{
			n = allM.Length;
		}
		int[] aRail = new int[0];
		for (int j = 0; j < n; j++)
		{
			aRail = TUJLib.arrayadd(aRail, allM[j]);
			aRail = TUJLib.arrayadd(aRail, Rail.getCrossM(allM[j], y, x));
		}
		return aRail;
	}

	public int[] getRailListM(byte be)
	{
		return getRailListM(m_swa[4], m_swa[5], be);
	}

	public int[] getRailListM(byte be, byte re)
	{
		int[] aRail = null;
		int[] result;
		if (re == 0)
		{
			result = getRailListM(be);
		}
		else
		{
			// Walks every cell of the rectangle from the origin to the cursor inclusive, stepping
			// toward the cursor on each axis. The loop checks for the end before stepping, so a
			// single cell stops at once. The combined list, built in pairs of two values, goes to
			// eraseRepeatN with 2.
			for (int y = m_iFY; true; y += getSign(m_swa[4] - m_iFY))
			{
				int x = m_iFX;
				while (true)
				{
					aRail = TUJLib.arrayadd(aRail, getRailListM(y, x, be));
					if (x != m_swa[5])
					{
						x += getSign(m_swa[5] - m_iFX);
						continue;
					}
					break;
				}
				if (y == m_swa[4])
				{
					break;
				}
			}
			result = TUJLib.eraseRepeatN(aRail, 2);
		}
		return result;
	}

	public void setArrowPoint()
	{
		int i = 0;
		int[] aEnd = Rail.searchRailEnd(Bunki.m_z[m_iIdx], m_sdwa[13], m_sdwa[14]);
		// Uses end 1 or end 2 if its connection 1 is non-negative, otherwise end 0. The arrow
		// follows the connection picked by the point window's position.
		if (Rail.getConnect(aEnd[1], 1) >= 0)
		{
			i = 1;
		}
		else if (Rail.getConnect(aEnd[2], 1) >= 0)
		{
			i = 2;
		}
		int connect = Rail.getConnect(aEnd[i], TUWnd2.m_ia2Pos[m_iWndPointDia]);
		m_iArrowY = Rail.getVectorY(connect);
		m_iArrowX = Rail.getVectorX(connect);
		m_iArrowR = -1;
	}

	public void execChoiceWnd(int n)
	{
		// m_iaChoiceWnd stores pairs [kind, idx]. Kinds 1–6 each select one command and set bit 2
		// of m_sba[2]. Any other kind does nothing.
		int idx = m_iaChoiceWnd[n * 2 + 1];
		int kind = m_iaChoiceWnd[n * 2];
		kind--;
		switch (kind)
		{
			case 0:
				m_iTrainIdx = idx;
				m_bTrainCmd = 1;
				m_bCursorR = 0;
				putTrainPrm();
				m_sba[2] = (sbyte)(m_sba[2] | 2);
				break;
			case 1:
				m_iIdx = idx;
				renewDiaPos();
				m_bFormCmd = 1;
				m_iDiaPF = -1;
				m_iDiaPS = 1;
				m_bDiaC = 0;
				m_iWndForm_p = m_iWndFormState;
				m_sba[2] = (sbyte)(m_sba[2] | 2);
				break;
			case 2:
				m_iIdx = idx;
				m_bStation = 1;
				m_iWndStation_p = m_iWndStationWait;
				TUWnd2.startCmd(m_iWndStationCmd);
				m_sba[2] = (sbyte)(m_sba[2] | 2);
				break;
			case 3:
				m_iIdx = idx;
				renewDiaPos();
				m_bBunkiCmd = 1;
				m_iDiaPF = -1;
				m_iDiaPS = 1;
				m_sba[2] = (sbyte)(m_sba[2] | 2);
				break;
			case 4:
				m_iIdx = idx;
				m_bTravelerCmd = 1;
				m_bCursorR = 0;
				putTravelerPrm();
				m_sba[2] = (sbyte)(m_sba[2] | 2);
				break;
			case 5:
				m_iIdx = idx;
				m_bCarCmd = 1;
				m_bCursorR = 0;
				putCarPrm();
				m_sba[2] = (sbyte)(m_sba[2] | 2);
				break;
		}
	}

	public void wm_size()
	{
		// All windows are resized, then the two m_fontM windows get that font's height. The train
		// list is rebuilt only while m_bTrain is set.
		TUWnd2._wm_size(getHeight(), getWidth(), getFontSize());
		TUWnd2._wm_size_main(m_iWndDiaM, m_fontM.getHeight());
		TUWnd2._wm_size_main(m_iWndDiaTime, m_fontM.getHeight());
		TUWnd2.setTextFont(m_iWndDiaM, m_fontM.getHeight());
		TUWnd2.setTextFont(m_iWndDiaTime, m_fontM.getHeight());
		if (m_bTrain != 0)
		{
			createTrainList();
			putTrainList();
		}
	}

	public int nextVector(int d, int v)
	{
		// Returns the next bit index after v, wrapping 7 to 0, whose bit is set in d. With
		// d=0b10010, v=1 gives 4 and v=4 gives 1. At least one of bits 0–7 in d must be set, or
		// the loop does not end.
		do
		{
			v++;
			if (v == 8)
			{
				v = 0;
			}
		}
		while ((1 << v & d) == 0);
		return v;
	}

	public void startScenario(int st)
	{
		m_sba[6] = (sbyte)st;
		m_iState = STATE_MAP;
		TUWnd2.endCmd(m_iWndTitleHajime);
		setMapSize(256, 256);
		repaint();
	}

	public void createChoiceWnd(int y, int x)
	{
		// Clears the old entries and erases any existing choice window, so only one is tracked.
		m_iaChoiceWnd = null;
		if (m_iWndChoice != 0)
		{
			TUWnd2.erase(m_iWndChoice);
		}
		m_iWndChoice = TUWnd2.add(y, x, 8204, 8204, 0);
		TUWnd2.m_iaF[m_iWndChoice] = 16777215;
	}

	public unsafe void setStartFile(sbyte* sCSV, sbyte* sDXF, sbyte* sXML)
	{
		m_sCSV.op_Assign(sCSV);
		m_sDXF.op_Assign(sDXF);
		m_sXML.op_Assign(sXML);
	}

	public unsafe uint getFileSize(sbyte* fn)
	{
		// Opens an existing file for reading through Win32. GetFileSize with a null high part
		// returns only the low 32 bits.
		void* h = Module1.CreateFileA(fn, 2147483648u, 0u, 0, 3u, 128u, 0);
		uint result = Module1.GetFileSize(h, null);
		Module1.CloseHandle(h);
		return result;
	}

	public int getRY(double y)
	{
		// Offset times 1e7/9, truncated: an offset of 0.0009 gives 1000. getRX also scales by the
		// cosine of m_dLowerY, so a cosine of 0.5 halves that to 500.
		y -= m_dLowerY;
		return (int)(y * 1e+07 / 9.0);
	}

	public int getRX(double x)
	{
		x -= m_dLowerX;
		return (int)(x * 1e+07 / 9.0 * FastMath.cos((float)m_dLowerY));
	}

	public unsafe int[] CSVtoArray(sbyte* s)
	{
		// An empty string gives null. Each field is read with atoi, and the pointer moves past
		// each comma. "12,,7" gives {12,0,7}, and "1," gives {1}.
		if (*s == 0)
		{
			return null;
		}
		int[] aValue = new int[0];
		while (*s != 0)
		{
			aValue = TUJLib.arrayadd(aValue, Module1.atoi(s));
			sbyte* comma = Module1.strchr(s, ',');
			if (comma == null)
			{
				break;
			}
			s = comma + 1;
		}
		return aValue;
	}
}
