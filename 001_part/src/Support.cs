/*
 * Static helpers that sample and debug-draw cubic Hermite splines through a list of points, with
 * each tangent taken from the neighbouring points and scaled by a tension factor, plus a debug
 * plot of an AnimationCurve. DrawSpline and GetSplinePoints walk the same segments and share
 * GetCardinalSplinePoint; their Transform overloads first copy world positions into a Vector3
 * array. With hidden ends, the first and last points only shape tangents; otherwise mirrored
 * virtual points extend both ends.
 */
using UnityEngine;
using System.Collections;

public class Support : MonoBehaviour {
	public struct SplineSegment {
		public Vector3 p0;
		public Vector3 p1;
		public Vector3 t0;
		public Vector3 t1;
	}
    
	/// <summary>
	/// Evaluates the Hermite basis at t = _currStep/_steps between _pStart and _pEnd, each tangent
	/// being the span from the point before to the point after times _tension; e.g. steps 4 and
	/// step 2 give t 0.5, where h00 and h01 are both 0.5.
	/// </summary>
	public static Vector3 GetCardinalSplinePoint(Vector3 _pPrev,Vector3 _pStart,Vector3 _pEnd, Vector3 _pNext, int _steps,int _currStep, float _tension) {
		Vector3 m0 = _pEnd - _pPrev;
		Vector3 m1 = _pNext - _pStart;
		m0 *= _tension;
		m1 *= _tension;
		float t = (_currStep)/(_steps*1.0f);
		float h00 = (2*(t*t*t)) - (3*(t*t)) + 1; 
		float h10 = (t*t*t) - (2*(t*t)) + t;
		float h01 = -(2*(t*t*t)) + (3*(t*t));
		float h11 = (t*t*t) -  (t*t);
		Vector3 p = h00*_pStart + h01*_pEnd + h10*m0 + h11*m1;
		return p;
	}

	public static void DrawCross(Vector3 p,float size,Color c) {
		Debug.DrawLine(p+Vector3.up*size,p-Vector3.up*size,c);
		Debug.DrawLine(p+Vector3.right*size,p-Vector3.right*size,c);
		Debug.DrawLine(p+Vector3.forward*size,p-Vector3.forward*size,c);
	}

	public static void DrawSpline(Vector3[] _p,Color _c, int _steps, bool _hiddenEnds, float _tension) {
		if(_p.Length<1) {
			return;
		}
		if(_hiddenEnds) {
			// Only segments with a point on each side are drawn, so fewer than four points draw
			// nothing.
			for(int mainLoopIndex=1;mainLoopIndex<_p.Length-2;mainLoopIndex++) {
				Vector3 currPoint = _p[mainLoopIndex];
				// Each line runs from the previous sample to the next, starting at the segment's
				// first point, so a segment is drawn as _steps lines.
				for(int i=0;i<_steps;i++) {
					Vector3 p = GetCardinalSplinePoint(_p[mainLoopIndex-1],_p[mainLoopIndex],_p[mainLoopIndex+1],_p[mainLoopIndex+2],_steps,i+1,_tension);
					Debug.DrawLine(currPoint,p,_c);
					currPoint = p;
				}
			}
		} else {
			for(int mainLoopIndex=0;mainLoopIndex<_p.Length-1;mainLoopIndex++) {
				Vector3 p0;
				Vector3 p1;
				if(mainLoopIndex==0) {
					// The first point is reflected away from the second to give the first segment
					// a virtual previous point.
					p0 = _p[0]+(_p[0]-_p[1]);
				} else {
					p0=_p[mainLoopIndex-1];
				}
				if(mainLoopIndex==_p.Length-2) {
					// A virtual point is made by reflecting _p[mainLoopIndex] through the last point,
					// so the last segment has a next point.
					p1 = _p[mainLoopIndex+1]+(_p[mainLoopIndex+1]-_p[mainLoopIndex]);
				} else {
					p1=_p[mainLoopIndex+2];
				}
				Vector3 currPoint = _p[mainLoopIndex];
				for(int i=0;i<_steps;i++) {
					Vector3 p = GetCardinalSplinePoint(p0,_p[mainLoopIndex],_p[mainLoopIndex+1],p1,_steps,i+1,_tension);
					Debug.DrawLine(currPoint,p,_c);
					currPoint = p;
				}
			}		
		}
	}

	public static Vector3[] GetSplinePoints(Transform[] _t,int _steps, bool _hiddenEnds, float _tension,bool _duplicateFix) {
		Vector3[] _p = new Vector3[_t.Length];
		for(int i=0;i<_t.Length;i++) {
			_p[i] = _t[i].position;
		}
		return GetSplinePoints(_p,_steps,_hiddenEnds,_tension,_duplicateFix);
	}

	public static Vector3[] GetSplinePoints(Vector3[] _p,int _steps, bool _hiddenEnds, float _tension,bool _duplicateFix) {
		ArrayList pArray = new ArrayList();
		if(_p.Length<1) {
			return null;
		}
		if(_hiddenEnds) {
			for(int mainLoopIndex=1;mainLoopIndex<_p.Length-2;mainLoopIndex++) {
				// With _duplicateFix, t runs from 0 to _steps-1, so each segment leaves out its
				// end point, which is the next segment's start, and the curve's final point is
				// left out too. E.g. 3 points with steps 4 and no hidden ends give 10 points
				// without the fix and 8 with it.
				int firstStep = _duplicateFix ? 1 : 0;
				for(int i=firstStep;i<=_steps;i++) {
					Vector3 p = GetCardinalSplinePoint(_p[mainLoopIndex-1],_p[mainLoopIndex],_p[mainLoopIndex+1],_p[mainLoopIndex+2],_steps,_duplicateFix ? i-1 : i,_tension);
					pArray.Add(p);
				}
			}
		} else {
			for(int mainLoopIndex=0;mainLoopIndex<_p.Length-1;mainLoopIndex++) {
				Vector3 p0;
				Vector3 p1;
				if(mainLoopIndex==0) {
					p0 = _p[0]+(_p[0]-_p[1]);
				} else {
					p0=_p[mainLoopIndex-1];
				}
				if(mainLoopIndex==_p.Length-2) {
					p1 = _p[mainLoopIndex+1]+(_p[mainLoopIndex+1]-_p[mainLoopIndex]);
				} else {
					p1=_p[mainLoopIndex+2];
				}
				int firstStep = _duplicateFix ? 1 : 0;
				for(int i=firstStep;i<=_steps;i++) {
					Vector3 p = GetCardinalSplinePoint(p0,_p[mainLoopIndex],_p[mainLoopIndex+1],p1,_steps,_duplicateFix ? i-1 : i,_tension);
					pArray.Add(p);
				}
			}
		}
		// The boxed points in the ArrayList are copied into a typed array for the caller.
		Vector3[] output = new Vector3[pArray.Count];
		for(int i=0;i<output.Length;i++) {
			output[i] = (Vector3)pArray[i];
		}
		return output;
	}

	public static void DrawSpline (Transform[] _t, Color _c, int _steps, bool _hiddenEnds, float _tension) {
		Vector3[] _p = new Vector3[_t.Length];
		for(int i=0;i<_t.Length;i++) {
			_p[i] = _t[i].position;
		}
		DrawSpline(_p,_c,_steps,_hiddenEnds,_tension);
	}
	public static void DrawAnimationCurve(AnimationCurve _curve, float _tStart, float _tEnd, float _step, Color _c) {
		print ("animcurve"+Time.time);
		float timeLength = _tEnd-_tStart;
		// An end before the start draws nothing.
		if(timeLength < 0)
			return;
		for (float t = _tStart; t < _tEnd; t += _step)
		{
			float eval0 = _curve.Evaluate(t);
			float eval1 = _curve.Evaluate(t + _step);
			// The curve value is plotted on y against time scaled by five on z, one line per
			// _step.
			Debug.DrawLine(new Vector3(0.0f, eval0, t*5.0f), new Vector3(0.0f, eval1, (t + _step)*5.0f), _c);
		}
	}
}
