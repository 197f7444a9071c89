/*
 * Holds four integer properties and gives value equality over pedra, creditos and id; numero is
 * ignored by both Equals and GetHashCode, so instances differing only in numero compare equal and
 * hash alike.
 */
using System;
using System.Diagnostics;

public class MeladoP3 : IEquatable<MeladoP3> {
    /// <summary>
    /// Hides the backing field from the debugger so each value shows once, through its property.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int pedraValue;
    public int pedra { get { return this.pedraValue; } set { this.pedraValue = value; } }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int creditosValue;
    public int creditos { get { return this.creditosValue; } set { this.creditosValue = value; } }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int idValue;
    public int id { get { return this.idValue; } set { this.idValue = value; } }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int numeroValue;
    public int numero { get { return this.numeroValue; } set { this.numeroValue = value; } }

    public bool Equals(MeladoP3 other) {
        if (object.ReferenceEquals(null, other))
            return false;
        if (object.ReferenceEquals(this, other))
            return true;

        // numero is left out here, matching GetHashCode.
        return this.pedra == other.pedra && this.creditos == other.creditos && this.id == other.id;
    }

    public override bool Equals(object obj) { return this.Equals(obj as MeladoP3); }

    public override int GetHashCode() {
        // Folds the same three fields Equals compares; with all three zero the result is
        // ((17*23)*23)*23 = 206839, and large values wrap in the default unchecked context.
        int hash = 17;
        hash = hash * 23 + this.pedra.GetHashCode();
        hash = hash * 23 + this.creditos.GetHashCode();
        hash = hash * 23 + this.id.GetHashCode();
        return hash;
    }
}
