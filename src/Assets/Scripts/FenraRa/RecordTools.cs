/*
 * Runs a single static countdown. SetTime starts it, replacing any pending callback. Update takes
 * deltaTime off each frame, draws the elapsed share on the pie and fires the callback once when
 * time runs out.
 */
using System;
using CP.ProChart;
using UnityEngine;

namespace FenraRa {
    /// <summary>
    /// 录音、放音的倒计时：饼图显示已经过去的时间，时间到了调用回调
    /// 由 CoreEngine.Update 每帧驱动
    /// </summary>
    public static class RecordTools {
        private static float _totalTime;
        private static float _leftTime;
        private static PieChart _pieChart;
        private static Action _onTimeOut;
        private static bool _isRunning;

        public static void SetTime(float pTime, PieChart pPieChart, Action pOnTimeOut) {
            _totalTime = pTime;
            _leftTime = pTime;
            _pieChart = pPieChart;
            _onTimeOut = pOnTimeOut;
            _isRunning = true;
            SetPie();
        }

        public static void StopTime() {
            _isRunning = false;
            // The callback is dropped, so a stopped countdown never fires. With no time left, the
            // pie is drawn full.
            _onTimeOut = null;
            _leftTime = 0;
            SetPie();
        }

        public static void Update() {
            if (!_isRunning) {
                return;
            }
            _leftTime -= Time.deltaTime;
            SetPie();
            if (_leftTime <= 0) {
                _isRunning = false;
                // The callback is cleared before it runs, so if it calls SetTime its new callback
                // is kept.
                Action onTimeOut = _onTimeOut;
                _onTimeOut = null;
                onTimeOut?.Invoke();
            }
        }

        private static void SetPie() {
            // A total of zero or less draws nothing. Otherwise, 5 s total with 2 s left draws 3 of
            // 5.
            if (_pieChart == null || _totalTime <= 0) {
                return;
            }
            Tools.SetPieChart(_pieChart, _totalTime - Mathf.Max(_leftTime, 0), _totalTime);
        }
    }
}
