<?xml version="1.0"?>
<!-- Stand-in for Sandcastle's ReflectionToChmProject.xsl: the HTML Help project, listing a page
     for each api. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text"/>
  <xsl:template match="/">[OPTIONS]
Compiled file=test.chm
Contents file=test.hhc
Index file=test.hhk
Title=<xsl:value-of select="reflection/@assembly"/><xsl:text>

[FILES]
</xsl:text>
    <xsl:for-each select="//api">html/<xsl:value-of select="@file"/>.htm
</xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
