namespace ParametersManager.Tools
{
    /// <summary>
    /// Base of the classes that can be copied: Clone makes a shallow copy, then lets the copy take
    /// its own instances of what it must not share with the source.
    /// </summary>
    public abstract class Cloneable<T> where T : Cloneable<T>
    {
        public T Clone()
        {
            Cloneable<T> copy = (Cloneable<T>)MemberwiseClone();
            copy.DeepCopyFrom((T)this);
            return (T)copy;
        }

        protected abstract void DeepCopyFrom(T toCopy);
    }
}
