/*
 * A template registered under "Ut.Test" whose properties are filled from configuration through
 * binders, and whose OnSetup checks each bound value against a fixed expectation. OnSetup first
 * runs the base setup, then asserts that Expression, Parameter and Template are present and that
 * the enum, numeric, string, color and time span properties equal known constants. If a configured
 * value differs from these constants, the matching assertion message points at the config file and
 * the binding code to check.
 */
using System;
using UnityEngine;
using Alvonor.Core;

namespace Alvonor.Templates
{
    [XType("Ut.Test")]
    public class XTemplateUtTest : XTemplateBase
    {
        /// <summary>
        /// With two members, Default is the value of an unset property; the test expects
        /// NotDefault, so a value left unbound fails the check.
        /// </summary>
        public enum XTemplateTestEnum { Default, NotDefault }

        [XProperty("")]
        public XIExpression Expression { get; set; }
        [XProperty("")]
        public XIParameter Parameter { get; set; }
        [XProperty("")]
        public XTemplateBase Template { get; set; }

        [XProperty("")]
        public XTemplateTestEnum Enumeration { get; set; }
        /// <summary>
        /// Unlike the other properties, this attribute names "Boolean" and passes a flag and
        /// XBinderParse as its binder type; OnSetup expects the bound value to be true.
        /// </summary>
        [XProperty("Boolean", true, typeof(XBinderParse))]
        public bool Bool { get; set; }
        [XProperty("")]
        public float Float { get; set; }
        [XProperty("")]
        public double Double { get; set; }
        [XProperty("")]
        public string String { get; set; }
        [XProperty("")]
        public Color32 Color { get; set; }
        [XProperty("")]
        public TimeSpan Span { get; set; }

        public XTemplateUtTest()
        {
        }

        public override void OnSetup(XParserXml.Tag tag)
        {
            // The base setup runs before any assertion, so the checks see the properties as the
            // base setup leaves them.
            base.OnSetup(tag);

            XAssert.IsNotNull(Expression, "[TEMPLATE] XTemplateUtTest.OnSetup(...) - 'Expression' property is 'null'! Check: config. file, binder in property's attribute, XTemplateBase.cs, XBinding.cs!");
            // The second check on Expression passes a callback that invokes the expression as a
            // delegate, which exercises it beyond the null test.
            XAssert.IsNotNull(Expression, () =>
            {
                Expression();
            });

            XAssert.IsNotNull(Parameter, "[TEMPLATE] XTemplateUtTest.OnSetup(...) - 'Parameter' property is 'null'! Check: config. file, binder in property's attribute, XTemplateBase.cs, XBinding.cs!");

            XAssert.IsNotNull(Template, "[TEMPLATE] XTemplateUtTest.OnSetup(...) - 'Template' property is 'null'! Check: config. file, binder in property's attribute, XTemplateBase.cs, XBinding.cs!");

            XAssert.IsEqual(Enumeration, XTemplateTestEnum.NotDefault, "[TEMPLATE] XTemplateUtTest.OnSetup(...) - 'Enumeration' property is not equal to 'NotDefault'! Check: config. file, binder in property's attribute, XTemplateBase.cs, XBinding.cs!");
            XAssert.IsEqual(Bool, true, "[TEMPLATE] XTemplateUtTest.OnSetup(...) - 'Bool' property is not equal to 'true'! Check: config. file, binder in property's attribute, XTemplateBase.cs, XBinding.cs!");
            // 1.0 is exactly representable as a float and as a double, so the exact comparisons
            // here and on the next line are reliable.
            XAssert.IsEqual(Float, 1.0f, "[TEMPLATE] XTemplateUtTest.OnSetup(...) - 'Float' property is not equal to '1.0f'! Check: config. file, binder in property's attribute, XTemplateBase.cs, XBinding.cs!");
            XAssert.IsEqual(Double, 1.0d, "[TEMPLATE] XTemplateUtTest.OnSetup(...) - 'Double' property is not equal to '1.0d'! Check: config. file, binder in property's attribute, XTemplateBase.cs, XBinding.cs!");
            XAssert.IsEqual(String, "some text here", "[TEMPLATE] XTemplateUtTest.OnSetup(...) - 'String' property is not equal to 'some text here'! Check: config. file, binder in property's attribute, XTemplateBase.cs, XBinding.cs!");
            XAssert.IsNotNull(Color, "[TEMPLATE] XTemplateUtTest.OnSetup(...) - 'Color' property is 'null'! Check: config. file, binder in property's attribute, XTemplateBase.cs, XBinding.cs!");
            // Components are r=16, g=32, b=64, a=128, in Color32 byte order.
            XAssert.IsEqual(Color, new Color32(16, 32, 64, 128), "[TEMPLATE] XTemplateUtTest.OnSetup(...) - 'Color' property is not equal to 'Color32(16,32,64,128)'! Check: config. file, binder in property's attribute, XTemplateBase.cs, XBinding.cs!");
            XAssert.IsNotNull(Span, "[TEMPLATE] XTemplateUtTest.OnSetup(...) - 'Span' property is 'null'! Check: config. file, binder in property's attribute, XTemplateBase.cs, XBinding.cs!");
            // "0:0:0.250" parses as hours:minutes:seconds with a fraction, which gives 250
            // milliseconds.
            XAssert.IsEqual(Span, TimeSpan.Parse("0:0:0.250"), "[TEMPLATE] XTemplateUtTest.OnSetup(...) - 'Span' property is not equal to '0:0:0.250'! Check: config. file, binder in property's attribute, XTemplateBase.cs, XBinding.cs!");
        }
    }
}
