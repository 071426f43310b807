/*
 * Holds a user id and a device token and, on every assignment of either, joins the non-empty ones
 * into a query-style string, logs it and sends it percent-escaped to MATBinding.SetUserId. The
 * setters are write-only; the IsSet checks only report whether each value is non-empty.
 */
namespace Cymetec {
  using System;
  using System.Text;

  using MATSDK;

  using UnityEngine;

  internal class MATUserIdUtil {

    private string _userId = string.Empty;
    private string _deviceToken = string.Empty;

    public MATUserIdUtil() { }

    public bool UserIdIsSet {
      get {
        return !string.IsNullOrEmpty(this._userId);
      }
    }

    public bool DeviceTokenIsSet {
      get {
        return !string.IsNullOrEmpty(this._deviceToken);
      }
    }

    public string UserId {
      set {
        this._userId = value;
        this.CommitMATValue();
      }
    }

    public string DeviceToken {
      set {
        this._deviceToken = value;
        this.CommitMATValue();
      }
    }

    /// <summary>
    /// For example, user id "a" with token "b" gives "user_id=a&amp;device_token=b", and with both
    /// empty an empty string is still sent.
    /// </summary>
    private void CommitMATValue() {
      StringBuilder value = new StringBuilder();
      if (!string.IsNullOrEmpty(this._userId) && !string.IsNullOrEmpty(this._deviceToken)) {
        value.Append("user_id="+_userId);
        value.Append("&");
        value.Append("device_token="+_deviceToken);
      } else if (!string.IsNullOrEmpty(this._userId)) {
        value.Append("user_id="+_userId);
      } else if (!string.IsNullOrEmpty(this._deviceToken)) {
        value.Append("device_token="+_deviceToken);
      }

      Debug.Log("Attribution - CommitMATValue (for UserId field):"+value.ToString());

      // The whole string is escaped, so the "=" and "&" separators are sent encoded too.
      MATBinding.SetUserId(Uri.EscapeDataString(value.ToString()));
    }
  }
}
