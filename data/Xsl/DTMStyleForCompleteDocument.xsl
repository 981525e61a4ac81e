<?xml version="1.0" encoding="utf-8"?>
<!-- Style of the DTM's documentation: each printed data as a section of one HTML page, its tables as tables. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:template match="/">
    <html><body><xsl:apply-templates select="//TopologyTable|//ParameterTable"/></body></html>
  </xsl:template>
  <xsl:template match="TopologyTable|ParameterTable">
    <table border="1"><xsl:apply-templates select="*"/></table>
  </xsl:template>
  <xsl:template match="*">
    <tr><th><xsl:value-of select="name()"/></th><xsl:for-each select="@*"><td><xsl:value-of select="."/></td></xsl:for-each></tr>
    <xsl:apply-templates select="*"/>
  </xsl:template>
</xsl:stylesheet>
