using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    /// <summary>
    /// Lightweight class used to update float values with easing.
    /// </summary>
    public class TweenVar {
	
		float _value;		// Final vale returned by Update method
		float _startVal;	// Start value
		float _endVal;		// End value
		float _diffVal;		// endVal - startVal
		public float duration;	// Duration
		EaseType _easeType;
        float _elapsed; // Elapsed time
        TweenDelegate.EaseFunc _easeFunc;


		

		
		/// <summary>
		/// Initializes a new instance of the <see cref="Holoville.HOTween.TweenVar"/> class.
		/// </summary>
		/// <param name="startVal">
		/// The float value used as a start value
		/// </param>
		/// <param name="endVal">
		/// The float value used as an end value
		/// </param>
		/// <param name="duration">
		/// The duration in seconds
		/// </param>
		public TweenVar(float startVal, float endVal, float duration) : this (startVal, endVal, duration, EaseType.Linear) {}
		/// <summary>
		/// Initializes a new instance of the <see cref="Holoville.HOTween.TweenVar"/> class.
		/// </summary>
		/// <param name="startVal">
		/// The float value used as a start value
		/// </param>
		/// <param name="endVal">
		/// The float value used as an end value
		/// </param>
		/// <param name="duration">
		/// The duration in seconds
		/// </param>
		/// <param name="easeType">
		/// The position one of these unique <see cref="Holoville.HOTween.EaseType"/> values
		/// </param>
		public TweenVar(float startVal, float endVal, float duration, EaseType easeType) {
			// Seeds value so it reads the start before the first Update.
			_value = startVal;
			this.startVal = startVal;
			this.endVal = endVal;
			this.duration = duration;
			// _easeFunc is only assigned through this setter, so the constructor must set it
			// before any Update call.
			this.easeType = easeType;
		}


		#region Properties and Methods ----------------------------------------------



		/// <summary>
		/// The float value used as a start value (initial value).
		/// </summary>
		public float startVal {
			get { return _startVal; }
			set	{
				_startVal = value;
				RefreshDiff();
			}
        }

		/// <summary>
		/// The float value used as an end value.
		/// </summary>
		public float endVal {
			get { return _endVal; }
			set	{
				_endVal = value;
				RefreshDiff();
			}
		}

		/// <summary>
		/// The position one of these unique <see cref="Holoville.HOTween.EaseType"/> values.
		/// </summary>
		public EaseType easeType {
			get { return _easeType; }
			set	{
				_easeType = value;
				// The ease function is resolved once here, not on every Update.
				EaseInfo ease = EaseInfo.EaseInfoByEnum(_easeType);
				_easeFunc = ease.ease;
			}
		}

		/// <summary>
		/// Updated float value.
		/// </summary>
		public float value {
			get { return _value; }
		}

		/// <summary>
		/// The elapsed time in seconds since the start of the TweenVar.
		/// </summary>
		public float elapsed
		{
			get { return _elapsed; }
        }

        

        /// <summary>
        /// Updates the float value with the given elapsed time/
        /// </summary>
        /// <param name="elapsed">
        /// The elapsed time in seconds
        /// </param>
        /// <returns>
        /// The updated float value
        /// </returns>
        public float Update(float elapsed) {
			return Update(elapsed, false);
		}
		/// <summary>
		/// Updates the float value with the given elapsed time/
		/// </summary>
		/// <param name="elapsed">
		/// The elapsed time in seconds
        /// </param>
        /// <param name="updateElapsedWithThisValue">
        /// If TRUE, adds the <c>elapsed</c> parameter value to the <c>elapsed</c>
        /// property before updating the TweenVar.
        /// </param>
        /// <returns>
        /// The updated float value
        /// </returns>
        public float Update(float elapsed, bool updateElapsedWithThisValue) {
			// When the flag is true, the argument is a delta added to the stored time. For
			// example, at 0.5 s, Update(0.2, true) evaluates at 0.7 s. Otherwise it is the
			// absolute time.
			_elapsed = updateElapsedWithThisValue ? _elapsed + elapsed : elapsed;
			// Time is clamped to 0..duration. With duration 2, Update(3) evaluates at 2 and
			// Update(-1) at 0.
			if (_elapsed > duration) {
				_elapsed = duration;
			} else if (_elapsed < 0) {
				_elapsed = 0;
			}
            // The ease gets the change (end - start), not the end value. For example, start 10 and
            // end 30 give a change of 20, so Linear at half duration returns 20.
            _value = _easeFunc(_elapsed, _startVal, _diffVal, duration,
                               HOTween.defEaseOvershootOrAmplitude, HOTween.defEasePeriod);
			return _value;
		}
        #endregion
        

        #region Internal METHODS ---------------------------------------------------

        void RefreshDiff()
        {
            // Both value setters call this, so the change stays correct whichever end is edited.
            _diffVal = _endVal - _startVal;
        }
		#endregion
	}
}
