/*
 * Chains value converters so one binding can apply them as a unit: Convert runs them in order and
 * ConvertBack in reverse, each feeding its result to the next. Every converter must carry exactly
 * one ValueConversionAttribute. OnConvertersChanged keeps _attributes in step with the collection,
 * and ValidateConverters checks after each change that neighbouring types fit. The attributes also
 * supply the targetType each converter receives, and PassParameterToIndices picks which positions
 * get the binding's parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using Schirmfoto.Commons.Helper;

namespace Schirmfoto.Commons.View.Converters
{
    [ContentProperty("Converters")]
    public class ValueConverterGroup : IValueConverter
    {
        private readonly ObservableCollection<IValueConverter> _converters;

        private readonly IDictionary<IValueConverter, ValueConversionAttribute> _attributes;

        private int[] _passParameterToIndices;

        public ValueConverterGroup()
        {
            this._converters = new ObservableCollection<IValueConverter>();
            this._converters.CollectionChanged += this.OnConvertersChanged;

            this._attributes = new Dictionary<IValueConverter, ValueConversionAttribute>();

            this._passParameterToIndices = Array.Empty<int>();
        }

        public string PassParameterToIndices
        {
            get => string.Join(",", this._passParameterToIndices.Select(i => i.ToString()));
            // Parses a comma list such as "0,2", so the first and third converters get the
            // parameter and the rest get null. Null clears the list; an empty or non-numeric entry
            // makes int.Parse throw.
            set => this._passParameterToIndices = value?.Split(',').Select(s => int.Parse(s)).ToArray() ?? Array.Empty<int>();
        }

        /// <summary>
        ///     Gets the converters that are in this group.
        /// </summary>
        public ObservableCollection<IValueConverter> Converters
        {
            get { return this._converters; }
        }

        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!this._converters.Any())
            {
                return DependencyProperty.UnsetValue;
            }

            var result = value;

            var currentIndex = -1;
            foreach (var converter in this._converters)
            {
                currentIndex++;

                // Each converter is asked to produce the SourceType of the converter after it, and
                // the last one gets the binding's own targetType. For a Brush-to-Color converter
                // followed by one whose source is object, the first receives object.
                var consumerType = this.GetTargetTypeOfConverter(this._converters.NextOrDefault(converter), true) ?? targetType;
                var consumerParameter = this._passParameterToIndices.Length != 0 && Enumerable.Contains(this._passParameterToIndices, currentIndex) ? parameter : null;
                result = converter.Convert(result, consumerType, consumerParameter, culture);

                // A DoNothing result ends the chain and is returned as is, so the binding leaves
                // the target unchanged.
                if (result == Binding.DoNothing)
                {
                    break;
                }
            }

            return result;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!this._converters.Any())
            {
                return DependencyProperty.UnsetValue;
            }

            var result = value;

            // Counting down from Count keeps indices in Convert order, so "0" still means the
            // first converter going back.
            var currentIndex = this.Converters.Count;
            foreach (var converter in this._converters.Reverse())
            {
                currentIndex--;

                // Going back, each converter produces the TargetType of the converter before it,
                // which is the input that converter's ConvertBack takes; the first converter gets
                // the binding's targetType.
                var consumerType = this.GetTargetTypeOfConverter(this._converters.PreviousOrDefault(converter), false) ?? targetType;
                var consumerParameter = this._passParameterToIndices.Length != 0 && Enumerable.Contains(this._passParameterToIndices, currentIndex) ? parameter : null;
                result = converter.ConvertBack(result, consumerType, consumerParameter, culture);

                if (result == Binding.DoNothing)
                {
                    break;
                }
            }

            return result;
        }

        private Type GetTargetTypeOfConverter(IValueConverter converter, bool convert)
        {
            if (converter == null)
            {
                return null;
            }

            var attribute = this._attributes[converter];
            if (convert)
            {
                return attribute.SourceType;
            }
            else
            {
                return attribute.TargetType;
            }
        }

        private void OnConvertersChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IList updated = null;
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                updated = e.NewItems;
            }
            // Replace passes through both branches: old items leave the map here and the new ones
            // are added below.
            if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (IValueConverter converter in e.OldItems)
                {
                    this._attributes.Remove(converter);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Reset, as from Clear, rebuilds the map from whatever the collection now holds.
                this._attributes.Clear();
                updated = this._converters;
            }

            if (updated?.Cast<IValueConverter>().Any() ?? false)
            {
                foreach (IValueConverter converter in updated)
                {
                    // SingleOrDefault itself throws when more than one attribute is found, and
                    // Dictionary.Add throws if the same converter instance is already in the map.
                    var attribute = TypeDescriptor.GetAttributes(converter).OfType<ValueConversionAttribute>().SingleOrDefault() ?? throw new InvalidOperationException("All converters added to a ValueConverterGroup must be decorated with exactly one ValueConversionAttribute.");
                    this._attributes.Add(converter, attribute);
                }
            }

            if (this._converters.Any())
            {
                this.ValidateConverters();
            }
        }

        private void ValidateConverters()
        {
            ValueConversionAttribute attribute = null;
            foreach (var nextAttribute in this._converters.Select(converter => this._attributes[converter]))
            {
                // Each converter must accept what the one before it produces: Brush-to-Color
                // followed by a converter with source object passes, but followed by one with
                // source bool throws.
                if (attribute != null)
                {
                    // Source type and target type must match.
                    if (!nextAttribute.SourceType.IsAssignableFrom(attribute.TargetType))
                    {
                        throw new InvalidOperationException("Consecutive converters' source and target types must match.");
                    }
                }

                attribute = nextAttribute;
            }
        }
    }
}
